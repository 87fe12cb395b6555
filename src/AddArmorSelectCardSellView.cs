/*
 * Grid view for the sell screen that keeps a map from each armor's Id to its card. The map is
 * cleared on every Display and refilled as the base class instantiates cards, which lets the
 * controller toggle selection or set badge numbers by model. Param labels show level or overlap
 * from each card's own model.
 */
using System.Collections.Generic;
using UnityEngine;
using AssetBundles;


public class AddArmorSelectCardSellView : GridViewBase<UserEnhancedArmorModel>
{
	public AddArmorGridCard CardTemplate;
	public ParamChanger paramChanger;

	protected override GridCardBase<UserEnhancedArmorModel> cardTemplate
	{
		get{ return CardTemplate; }
	}

	/// <summary>
	/// Filled in onCardInstantiate; Dictionary.Add throws if two models shown together share an Id.
	/// </summary>
	private Dictionary<int, AddArmorGridCard> card_temp = new Dictionary<int, AddArmorGridCard>();

	public override void Display(GridModelBase<UserEnhancedArmorModel> data)
	{
		card_temp.Clear();
		base.Display(data);
	}

	public override void InitParamText()
	{
		paramChanger.Init(OnChangeParamText);
	}

	public void OnChangeParamText(ParamChanger.ParamType paramType)
	{
		var cards = GetCards();
		foreach (var card in cards.Values)
		{
			SetParamText(card, paramType);
		}
	}

	public void SetParamText(GridCardBase<UserEnhancedArmorModel> card, ParamChanger.ParamType paramType)
	{
		UserEnhancedArmorModel model = card.GetModel();
	    if(model==null)return;

		string paramString = string.Empty;
		switch (paramType)
		{
			case ParamChanger.ParamType.Level:
				paramString = model.Level.ToString();
				break;
			case ParamChanger.ParamType.Overlap:
				paramString = model.OverlapCount.ToString();
				break;
			default:
				break;
		}
		card.SetParamString(paramString, (paramString != string.Empty) );
	}

	protected override void onCardInstantiate(GridCardBase<UserEnhancedArmorModel> card, UserEnhancedArmorModel cardModel)
	{
		Debug.LogFormat("<color=orange>{0}</color>", card) ;
		card_temp.Add(cardModel.Id,(AddArmorGridCard) card);
	}

	/// <summary>
	/// Toggles the card's selected state, so calling it twice restores the original; models with no
	/// card are ignored.
	/// </summary>
	public void Tap(UserEnhancedArmorModel model)
	{
		if (card_temp.ContainsKey(model.Id))
		{
			card_temp[model.Id].ChangeSelected();
		}
	}

	public void LongTap(UserEnhancedArmorModel model)
	{
		Debug.Log("dafad");
	}

	/// <summary>
	/// Forwards to the card's badge; a number of 0 hides it.
	/// </summary>
	public void SetNum(UserEnhancedArmorModel model, int number)
	{
		if (card_temp.ContainsKey(model.Id))
		{
			card_temp[model.Id].SetNum(number);
		}
	}
}
