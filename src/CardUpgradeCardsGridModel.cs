using UnityEngine;
/// <summary>
/// A CardsGridModel binds data for a grid of cards or
/// a select grid containing already selected cards
/// </summary>
public class CardUpgradeCardsGridModel : CardsGridModel {
	/// <summary>
	/// Initializes a new instance of the <see cref="CardsGridModel"/> class.
	/// </summary>
	/// <param name="cardsPool">Cards pool.</param>
	/// <param name="alreadySelected">Already selected.</param>
	/// <param name="topCards">Top cards.</param>
	public CardUpgradeCardsGridModel(UserCardModel[] cardsPool, 
	                                 UserCardModel[] alreadySelected, 
	                                 UserCardModel[] topCards, 
	                                 bool upgradableCards = false) : base(cardsPool, alreadySelected, topCards, upgradableCards) {
	}
}
