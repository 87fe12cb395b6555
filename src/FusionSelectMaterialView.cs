/*
 * Shows the card-material grid with counters for selected cards, experience and possession. It can
 * relabel or re-sort cards by a chosen stat. Display rebuilds the grid from the model's grid data
 * and then marks each selected card. The selection-frame helpers work on a separate list of
 * GameObjects whose names hold numeric ids.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class FusionSelectMaterialView : MonoBehaviour
{
	public FusionSelectMaterialCardsGrid grid;

	public GameObject cardPrefab;
	public Transform origin;
	public GameObject footer;
	public Text textSelectedCards;
	public Text textExp;
	public Text textCardPossessionBefore;
	public Text textCardPossessionArrow;
	public Text textCardPossessionAfter;

	private int selectedCardCount;
	private int exp;

	private UserCardModel[] _cardsPool;

	public UserCardModel[] pool
	{
		get { return _cardsPool; }
		set { _cardsPool = value; }
	}
	private List<GameObject> gameObjCards = new List<GameObject>();

	public void Display(FusionSelectMaterialModel data)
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
		// Possession is shown before and after fusion. For example, with 50 cards in the pool and
		// 3 selected, it shows 50 and 47.
		updatePossession(data.grid.pool.Length, this.selectedCardCount);
		for (int i = 0; i < data.CardsSelected.Count; i++)
		{
			if (data.CardsSelected[i] != null)
			{
				grid.SelectGridModel(data.CardsSelected[i]);
			}
		}

		float exp_temp = UISceneFusion.GetExp(data.CardsSelected);

		updateExp((int)exp_temp);
	}
	/// <summary>
	/// Pool cards that have no card in the grid are skipped. Each of the others gets the sort value
	/// for sortType.
	/// </summary>
	public void SetSortParam(FusionSelectMaterialModel data, Utils.CARD_SORT_TYPE sortType)
	{
		for (int i = 0; i < data.pool.Length; i++)
		{
			UserCardModel model = data.pool[i];
			GridCard grid_ = grid.GetGridModel(model);

			if (grid_ != null)
			{
				int sort_value = Utils.GetSortValue(model, sortType);
				grid_.SetSortParam(sort_value, sortType);
			}
		}
	}

	public void SetParamText(FusionSelectMaterialModel data, ParamChanger.ParamType paramType)
	{
		for (int i = 0; i < data.pool.Length; i++)
		{
			UserCardModel model = data.pool[i];
			GridCard grid_ = grid.GetGridModel(model);

			if (grid_ != null)
			{
				// A paramType not listed below leaves the label as an empty string.
				string param = string.Empty;

				switch (paramType)
				{
					case ParamChanger.ParamType.Level:
						param = model.Level.ToString();
						break;
					case ParamChanger.ParamType.Hp:
						param = model.Hp.ToString();
						break;
					case ParamChanger.ParamType.Atk:
						param = model.Attack.ToString();
						break;
					case ParamChanger.ParamType.Def:
						param = model.Defence.ToString();
						break;
					case ParamChanger.ParamType.Vel:
						param = model.Agility.ToString();
						break;
					case ParamChanger.ParamType.Overlap:
						param = model.OverlapCount.ToString();
						break;
				}
				grid_.SetParamText(param);
			}
		}
	}

	public void updateSelectNum(int count)
	{
		selectedCardCount = count;
		textSelectedCards.text = selectedCardCount + "/" + FusionSelectMaterialModel.MAX_SELECT_NUM;
	}
	public void updateExp(int exp)
	{
		this.exp = exp;
		textExp.text = this.exp.ToString();
	}
	public void updatePossession(int cardPossessionNum, int selectedCardsNum)
	{
		textCardPossessionBefore.text = cardPossessionNum.ToString();
		textCardPossessionAfter.text = (cardPossessionNum - selectedCardsNum).ToString();
	}

	/// <summary>
	/// Every name in gameObjCards must parse as an integer, or int.Parse throws. Each object whose
	/// id matches is set, not just the first one.
	/// </summary>
	public void setSelectionFrameToCard(int id, bool state)
	{
		foreach (GameObject go in gameObjCards)
		{
			if (int.Parse(go.name) == id)
			{
				setSelectionFrameStatus(go, state);
			}
		}
	}

	/// <summary>
	/// Turns on the frame for the matching id and turns off all others, so at most one id stays
	/// framed.
	/// </summary>
	public void setSelectionMainCard(int id)
	{
		foreach (GameObject go in gameObjCards)
		{
			if (int.Parse(go.name) == id)
			{
				setSelectionFrameStatus(go, true);
			}
			else
			{
				setSelectionFrameStatus(go, false);
			}
		}
	}

	private void setSelectionFrameStatus(GameObject go, bool state)
	{
		// Passing true includes inactive children, so a hidden frame can be found and shown again.
		Component[] comps = go.GetComponentsInChildren(typeof(Component), true);
		foreach (Component comp in comps)
		{
			if (comp != null && comp.gameObject.name == "SelectionFrame")
			{
				comp.gameObject.SetActive(state);
			}
		}
	}

	/// <summary>
	/// Destroys the tracked objects and empties the list, so the frame helpers find nothing until
	/// it is filled again.
	/// </summary>
	private void Clear()
	{
		foreach (GameObject go in gameObjCards)
		{
			Destroy(go);
		}

		gameObjCards.Clear();
	}
}
