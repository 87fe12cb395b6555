/*
 * Shows the item-material grid and two text counters: the number of selected slots over the
 * maximum, and the total experience. Display rebuilds the grid first and then marks the selected
 * items, because marking needs the new cards. The controller calls updateSelectNum and updateExp
 * directly after each tap.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class FusionSelectMaterialItemView : MonoBehaviour
{

	public FusionSelectMaterialItemGrid grid;

	public GameObject cardPrefab;
	public Transform origin;
	public GameObject footer;
	public Text textSelectedCards;
	public Text textExp;

	private int selectedCardCount;
	private int exp;

	private UserItemDisplayModel[] _cardsPool;

	public UserItemDisplayModel[] pool
	{
		get { return _cardsPool; }
		set { _cardsPool = value; }
	}

	private List<GameObject> gameObjCards = new List<GameObject>();

	public void Display(FusionSelectMaterialItemModel data)
	{
		grid.Display(data.grid);
		// cards selected number
		this.selectedCardCount = 0;

		for (int i = 0; i < data.CardsSelected.Count; i++)
		{
			if (data.CardsSelected[i] != null)
			{
				this.selectedCardCount++;
			}
		}

		updateSelectNum(this.selectedCardCount);
		// Each call toggles the item's frame. This relies on the grid having just been rebuilt, so
		// every frame starts off.
		for (int i = 0; i < data.CardsSelected.Count; i++)
		{
			if (data.CardsSelected[i] != null)
			{
				grid.SelectGridModelItem(data.CardsSelected[i]);
			}
		}

		float exp_temp = UISceneFusion.GetItemExp(data.CardsSelected);

		updateExp((int)exp_temp);
	}

	public void updateSelectNum(int count)
	{
		selectedCardCount = count;
		// The maximum comes from FusionSelectMaterialModel, so the label reads, for example,
		// "3/10".
		textSelectedCards.text = selectedCardCount + "/" + FusionSelectMaterialModel.MAX_SELECT_NUM;
	}
	public void updateExp(int exp)
	{
		this.exp = exp;
		textExp.text = this.exp.ToString();
	}
}
