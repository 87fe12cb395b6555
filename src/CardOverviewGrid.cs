using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// CardOvierviewGrid class adds functionality to using
/// the grid to include opening a card's details
/// </summary>
public class CardOverviewGrid : CardsGrid {
	public override void Display(CardsGridModel data) {
		model = data;
		Clear(false);
		List<GridCard> temp = new List<GridCard>();
		foreach (UserCardModel card in data.pool) {
			System.Action<GridCard,UserCardModel> AddCard = 
				(GridCard x, UserCardModel u) => {
				x.OnPortraitSelection.AddListener(() => OnCardDetails(u));
				x.Display (u.CardModel);
			};
			GridCard gridCard = Utils.Clone(cardTemplate, cardsOrigin);
			AddCard(gridCard, card);

			temp.Add(gridCard);
		}
		cards = temp.ToArray();
		
		
	}
	
	/// <summary>
	/// Function called when tapping a card in the grid.
	/// Goes to a CharacterDetails screen
	/// </summary>
	public void OnCardDetails(UserCardModel card) 
	{
		CardUtils.GoToCharacterDetails(card);
		
	}
}
