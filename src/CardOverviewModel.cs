using UnityEngine;

/// <summary>
/// A CardOverviewModel binds data for a grid of all the User's cards
/// </summary>
public class CardOverviewModel : Model {
	/// <summary>
	/// The grid of cards
	/// </summary>
	public CardsGridModel grid;
	
	public CardOverviewModel(CardsGridModel cards) {
		grid = cards;
	}

	public CardOverviewModel() {
	}
}
