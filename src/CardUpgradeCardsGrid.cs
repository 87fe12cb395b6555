using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// The CardUpgradeCardsGrid class adds functionality to that
/// of CardsGrid by including a select event for backtapping,
/// and contains other functions to control how the grid
/// handles selection.
/// </summary>
public class CardUpgradeCardsGrid : CardsGrid {
	
	/// <summary>
	/// Raises the card tap event for the tapped card.
	/// </summary>
	public override bool CardSelected (GridCard c) {
		var card = CardViewToModel (c);
		if (card != null) {
			OnCardTap.Invoke(card);
			return true;
		}

		return false;
	}
	
	public void Display(CardUpgradeCardsGridModel data) {
		model = data;
		Clear();
		List<GridCard> temp = new List<GridCard>();
		foreach (UserCardModel card in data.pool) {
			System.Action<GridCard> GridUpdate = x => {
				x.OnLongTap.AddListener(() => LongTap(x));
				x.Display(card.CardModel);

			};
			GridCard gridCard = Utils.Clone(cardTemplate, cardsOrigin);
			GridUpdate(gridCard);
			
			for( int i = 0; i < model.gray.Length; i++)
			{
				if(model.gray[i].UserCardId == card.UserCardId)
				{
					gridCard.GrayOut();
				}
			}
			temp.Add(gridCard);

			if(model.top != null)
			{
				if(model.top.Length > 1 )
				{
					bool getSlot = false;
					for( int i = 0; i < model.top.Length; i++)
					{
						if(model.top[i] == card)
						{
							gridCard.SetNum( i + 1 );
							getSlot = true;
						}
					}
					
					if(getSlot == false)
					{
						gridCard.UnsetNum();
					}
				}
			}
			
		}
		cards = temp.ToArray();
	}

	public void Clear()
	{
		for (int i = 0; i < cardsOrigin.childCount; i++) {
			Destroy (cardsOrigin.GetChild (i).gameObject);
		}
	}

}
