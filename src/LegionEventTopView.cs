/*
 * One candidate legion card in the select list, cloned by the controller for each candidate, which
 * also wires its tag button. Display(LegionInfo, bool) loads the card background from the event's
 * bg folder and fills in the name, level, correction value and points, blanking fields whose value
 * is -1. The overload that takes the top model does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

/// <summary>
/// 合戦Top画面ビュー
/// </summary>
public class LegionEventTopView : MonoBehaviour, IView<LegionEventTopModel>
{
	private LegionInfo data_;
	/// <summary>レギオン背景画像</summary>
	public Image bg;
	/// <summary>レギオン名</summary>
	public Text legion_name;
	/// <summary>平均レベル</summary>
	public Text level;
	/// <summary>補正値</summary>
	public Text corrext_value;
	/// <summary>獲得ポイント</summary>
	public Text total_point;
	/// <summary>レギオン選択ボタン</summary>
	public Button tag;
	/// <summary>レベル:テキストの上に敷いてある画像</summary>
	public Image LevelImage;
	/// <summary>ランク文言</summary>
	public GameObject rank_text;
	/// <summary>合戦前文言</summary>
	public GameObject start_before_text;
	/// <summary>挑戦ボタン</summary>
	public GameObject event_button;
	/// <summary>終了文言</summary>
	public GameObject end_text;

	public void Display(LegionEventTopModel d)
	{
	}

	public void Display(LegionInfo data, bool selected = true)
	{
		data_ = data;

		// The folder comes from LegionInfo.event_id, which select_legion_init sets, so a card
		// built from an info without it looks under eventlegionid_0.
		string folderId = string.Format("eventlegionid_{0}", data_.event_id);
		ChildrenAssetLoader loader = new ChildrenAssetLoader();

		if (AssetBundleManager.LoadingDataResources)
		{
			loader.parentName = "eventlegion/" + folderId + "/bg/";
			loader.childrenName = data.flame_file_name;
		}
		else
		{
			loader.parentName = folderId + "/bg/";
			loader.childrenName = data.flame_file_name;
		}
		loader.LoadCompCallbackSprite = delegate(Sprite asset) {
			bg.sprite = asset;
		};
		AssetBundleManager.Instance.LoadAssetStorage(loader);

		legion_name.text = data_.name;
		//レベル
		if (data_.average_level != -1)
		{
			this.LevelImage.gameObject.SetActive(true);
			level.text = data_.average_level.ToString();
		}else{
			this.LevelImage.gameObject.SetActive(false);
			level.text = string.Empty;
		}
		//補正値,獲得ポイント
		if (data_.correction_value != -1)
		{
			corrext_value.text = string.Format("チーム補正値 {0}", data_.correction_value);
			total_point.text =string.Format("{0}ポイント", data_.total_point);
		}else{
			corrext_value.text = string.Empty;
			total_point.text = string.Empty;
		}
		// With selected false, the points are blanked even when the correction is known; the
		// controller passes false for every card.
		if(!selected)//合戦開始前
		{
			total_point.text = string.Empty;
		}
		// LegionInfo.init sets rank to 0, so the rank text stays hidden unless rank is set to a
		// positive value afterwards.
		if (data_.rank > 0)//ランキング自動取得後
		{
			this.rank_text.GetComponentInChildren<Text>().text = data_.rank.ToString();
		}else{
			this.rank_text.SetActive(false);
		}
	}
}
