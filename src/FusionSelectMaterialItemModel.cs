/*
 * Holds the selection slots for choosing item materials, along with the grid data and the fusion
 * model they belong to. The slots start as MAX_SELECT_NUM nulls and are filled by index. Confirm
 * writes them back.
 */
using System.Collections.Generic;

public class FusionSelectMaterialItemModel : Model
{
	private FusionModel fusionModel;
	public static int MAX_SELECT_NUM = 10;
	public UserItemDisplayGridModel grid;

	private List<UserItemDisplayModel> cardsSelected;

	public List<UserItemDisplayModel> CardsSelected
	{
		get { return this.cardsSelected; }
		set { this.cardsSelected = value; }
	}

	public FusionSelectMaterialItemModel(FusionModel model, UserItemDisplayGridModel data, List<UserItemDisplayModel> cardsSelected)
	{
		this.fusionModel = model;
		this.grid = data;
		// The list always holds MAX_SELECT_NUM entries. Callers index it directly and treat null
		// as an empty slot.
		this.cardsSelected = new List<UserItemDisplayModel>(MAX_SELECT_NUM);
		for (int i = 0; i < MAX_SELECT_NUM; i++) {
			this.cardsSelected.Add(null);
		}
			
		// The given items are copied in order into the first slots. More than MAX_SELECT_NUM items
		// would overrun the list and throw.
		for (int i = 0; i < cardsSelected.Count; i++) {
			this.cardsSelected[i] = cardsSelected[i];
		}
	}
	public FusionModel Model
	{
		get { return this.fusionModel; }
	}
	/// <summary>
	/// Confirm current selection to the fusion model
	/// </summary>
	public void Confirm()
	{
		// Only filled slots are copied, so gaps disappear. For example, [A, null, C] becomes [A,
		// C].
		fusionModel.CardsSelectedItem.Clear();
		for (int i = 0; i < cardsSelected.Count; i++)
		{
			if (cardsSelected[i] != null)
			{ 
				fusionModel.CardsSelectedItem.Add(cardsSelected[i]);
			}
		}
	}
}
