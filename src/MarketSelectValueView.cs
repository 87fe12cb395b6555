/*
 * Fills the exchange quantity dialog for one display entry. It shows the name, description and
 * cost, works out how many the user can exchange, and loads the Dropdown with choices up to that
 * number, keeping the numbers in exchangeNumList in the same order as the options.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UI.Panels.Market;

/// <summary>
/// 交換数選択画面
/// </summary>
public class MarketSelectValueView : MonoBehaviour, IView<MarketSelectValueModel>
{
	private MarketSelectValueModel model;
	public Text name;
	public Text description;
	public Text spendValue;
	public Dropdown exchangeNumDropdown;
	public Text exchangeNum;
	public List<int> exchangeNumList;

	/// <summary>
	/// ビューの描画
	/// </summary>
	/// <param name="data">Data.</param>
	public void Display (MarketSelectValueModel data)
	{
		model = data;
		name.text = data.itemInfo.name + "をいくつ交換しますか?";
		description.text = data.itemInfo.descriptionText;
		spendValue.text = data.itemInfo.spendValue.ToString ();

		int num = 0;			// 交換出来る最大数を表す
		int changeCount = 0;	// ユーザの交換回数を表す

		// ユーザの交換回数
		for (int i = 0; i < model.marketModel.userExchangeInfoList.Count; i++) {
			if (model.marketModel.userExchangeInfoList[i].exchangeItemDisplayMastersId == model.itemInfo.id) {
				changeCount = model.marketModel.userExchangeInfoList[i].changeCount;
			}
		}
		int limitCountBuff = model.itemInfo.limitCount - changeCount;
		// 交換出来る最大数
		num = model.marketBannerModel.GetExchangeItemNum (model.userItemDataList) / data.itemInfo.spendValue;
		if (limitCountBuff < num) {
			num = limitCountBuff;
		}

		num = Mathf.Min(num, 10);	// 交換アイテムの上限は10
		exchangeNumDropdown.ClearOptions ();	// Dropdownをクリア
		exchangeNumList = new List<int> ();
		// Options step 1 to 9, then 10 to 90, and so on by powers of ten, stopping at the first
		// value above num; num 3 gives 1, 2, 3, and a num of 0 or below gives no options.
		for (int i = 1; i <= num; i *= 10) {
			for (int j = 1; j < 10; j++) {
				int buff = i * j;
				if (buff > num) {
					break;
				}
				AddOptionData_ (buff);
			}
		}
		if (exchangeNumList.Count > 0) {
			int bu = exchangeNumList.Last ();
			if (bu < num) {
				AddOptionData_ (num);
			}
		}
		exchangeNumDropdown.RefreshShownValue ();	// Dropdown再更新
	}

	private void AddOptionData_(int num)
	{
		exchangeNumList.Add (num);
		string text = num.ToString () + "個";
		Dropdown.OptionData optionData = new Dropdown.OptionData (text);
		exchangeNumDropdown.options.Add (optionData);
	}
}
