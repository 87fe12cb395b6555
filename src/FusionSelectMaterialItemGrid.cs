/*
 * Builds a grid of fusion-type user items and turns card taps into item-model events. The cards
 * array and the cardModels list are filled together in Display, so the same index refers to one
 * card view and its item. Every lookup here depends on that pairing. Items whose ItemId appears in
 * the model's gray list are dimmed and cannot be tapped. Cards listed in top are numbered by their
 * position in that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
public class FusionSelectMaterialItemGrid : CardsGrid {

	UserItemDisplayGridModel userItemDisplayGridModel;

	List<UserItemDisplayModel> cardModels = new List<UserItemDisplayModel>();

	/// <summary>
	/// A UnityEvent that also carries a result flag, which the listener sets during Invoke.
	/// </summary>
	public class OnCardTapEvent : UnityEvent<UserItemDisplayModel>
	{
		public bool retVal = true;
	};

	public OnCardTapEvent OnCardItemTap = new OnCardTapEvent();

	/// <summary>
	/// A tap on a grayed-out item never reaches listeners and returns false. Otherwise the
	/// listener's retVal is returned.
	/// </summary>
	public override bool CardSelected(GridCard c)
	{
		UserItemDisplayModel tappedCardModel = CardViewToItemModel(c);
		if (this.userItemDisplayGridModel.gray.Where(
			m => m == null ? false : m.ItemId == tappedCardModel.ItemId).Count() == 0)
		{
			this.OnCardItemTap.Invoke(tappedCardModel);
			return OnCardItemTap.retVal;
		}
		return false;
	}

	public void Display(UserItemDisplayGridModel data)
	{
		userItemDisplayGridModel = data;
		Clear();

		var cardlist = new List<GridCard>();
		cardModels = new List<UserItemDisplayModel>();
		// Only FUSION items get cards, so cardModels may be shorter than data.pool.
		foreach(var v in data.pool)
		{
			if (v.Type != ItemModel.ItemType.FUSION)
			{
				continue;
			}
			SetItemGridModel_(v, ref cardlist);
			cardModels.Add(v);
		}
		this.cards = cardlist.ToArray();
	}

	void SetItemGridModel_(UserItemDisplayModel d, ref List<GridCard> cardlist)
	{
		Action<GridCard> action = (GridCard x) => {
			x.Display(
				d,
				true,
				false);
		};

		// The clone is placed under cardsOrigin, the same parent that Clear empties.
		var obj = Utils.Clone(this.cardTemplate, this.cardsOrigin);
		action(obj);

		for(int i = 0 ; i < userItemDisplayGridModel.gray.Length; i++)
		{
			if (userItemDisplayGridModel.gray[i].ItemId == d.ItemId)
			{
				obj.GrayOut();
			}
		}

		cardlist.Add(obj);


		if (this.userItemDisplayGridModel.top == null)
		{
			return;
		}
		// A card that matches top[i] gets the number i+1. A card that matches nothing has its
		// number cleared. When top is empty, the card is left as it is.
		if (this.userItemDisplayGridModel.top.Length > 0)
		{
			bool found = false;
			for(int i = 0; i < this.userItemDisplayGridModel.top.Length; i++)
			{
				if (this.userItemDisplayGridModel.top[i] == d)
				{
					obj.SetNum(i+1);
					found = true;
				}
			}
			if (!found)
			{
				obj.UnsetNum();
			}
		}
	}
	/// <summary>
	/// Looks up the card by reference in cards and returns the item at the same index. It throws if
	/// the card does not belong to this grid.
	/// </summary>
	protected UserItemDisplayModel CardViewToItemModel(GridCard c)
	{
		int match = -1;
		for (int i = 0; i < this.cards.Length; ++i)
		{
			if (this.cards[i] == c)
			{
				match = i;
				break;
			}
		}
		if (match < 0)
		{
			throw new Exception("Could not find index of selected card!");
		}
		return this.cardModels[match];
	}
	/// <summary>
	/// Matches by reference and returns null when the item has no card, for example a non-FUSION
	/// item.
	/// </summary>
	public GridCard GetGridModel(UserItemDisplayModel m)
	{
		int match = -1;
		for (int i = 0; i < this.cardModels.Count; ++i)
		{
			if (this.cardModels[i] == m)
			{
				match = i;
				break;
			}
		}
		if (match < 0)
		{
			return null;
		}
		return this.cards[match];
	}
	/// <summary>
	/// Same lookup as GetGridModel, but it throws when nothing matches and toggles the matched
	/// card's selection frame.
	/// </summary>
	public GridCard SelectGridModelItem(UserItemDisplayModel m)
	{
		int match = -1;
		for (int i = 0; i < this.cardModels.Count; ++i)
		{
			if (this.cardModels[i] == m)
			{
				match = i;
				break;
			}
		}
		if (match < 0)
		{
			throw new Exception("Could not find index of selected card!");
		}
		this.cards[match].ToggleSelectionFrame();
		return this.cards[match];
	}
	public void Clear()
	{
		// Unity's Destroy takes effect at the end of the frame, so the child count stays the same
		// while this loop runs.
		for (int i = 0; i < this.cardsOrigin.childCount; ++i)
		{
			UnityEngine.Object.Destroy(this.cardsOrigin.GetChild(i).gameObject);
		}
	}
}
