/*
 * Handles taps on fusion-material items and keeps the model's fixed list of selection slots in
 * step with the grid's frames and numbers. Dispatch shows the model and hooks TapListener to the
 * grid's tap event. The grid fires that event from CardSelected and then reads the retVal that
 * TapListener writes back. Each tap either fills the first empty slot or frees the slot holding
 * that item. It then refreshes the selected count and the experience total. ConfirmButton copies
 * the slots into the fusion model and returns to the Fusion scene.
 */
using System;
using System.Linq;

public class FusionSelectMaterialItemController : Controller<FusionSelectMaterialItemModel>, IView<FusionSelectMaterialItemModel>
{
	public FusionSelectMaterialItemView view;
	public FusionSelectMaterialItemModel model;

	public UnityEngine.UI.Button confirmButton;

	public override void Dispatch(FusionSelectMaterialItemModel data)
	{
		model = data;
		this.Display(model);
		// The listener is removed before it is added, so dispatching again does not attach a
		// second copy.
		view.grid.OnCardItemTap.RemoveListener(TapListener);
		view.grid.OnCardItemTap.AddListener(TapListener);
	}


	public void Display(FusionSelectMaterialItemModel data)
	{
		view.Display(data);
	}
	public void TapListener(UserItemDisplayModel card)
	{
		// The grid reads retVal right after Invoke returns, so this value decides whether the grid
		// accepts the tap.
		bool retVal = SelectCard_(card);
		view.grid.OnCardItemTap.retVal = retVal;
	}

	bool SelectCard_(UserItemDisplayModel card)
	{
		if (card != null)
		{
			var combineB = (AW_MasterManager.CombineItem)AW_MasterManager.MasterManager.Instanse.getItemMasterById(AW_GameDefine.GameDefine.itemType.CombineItem, card.Id);
		}

		#region Check if all slots are full
		// This flag becomes true as soon as an empty slot is found, so the block below runs only
		// when every slot is already taken.
		bool allSelected = false;
		for ( int i = 0; i < model.CardsSelected.Count; i++)
			{
				if (model.CardsSelected[i] == null)
				{
					allSelected = true;
					break;
				}
			
		}
		if (!allSelected)
		{
			#region Deselect
			// With every slot full, a tap can only remove an item that is already selected. Any
			// other tap is refused and returns false.
			if (view.grid.GetGridModel(card).Selected)
			{
				view.grid.GetGridModel(card).UnsetNum();
				view.grid.GetGridModel(card).ToggleSelectionFrame();
				int index = view.grid.GetGridModel(card).Number;
				model.CardsSelected[index-1] = null;
				Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
			}
			return false;
			#endregion
		}

		#endregion

		GridCard c = view.grid.GetGridModel(card);
		if (c == null)
		{
			return false;
		}
		int foundIndex = -1;
		// An existing selection is found by comparing Index values, not by object reference.
		for (int i = 0; i < model.CardsSelected.Count; i++)
			{
				if (model.CardsSelected[i] != null)
				{ 
					if (card.Index == model.CardsSelected[i].Index)
					{
						foundIndex = i; 
						break;
					}
				}
			
		}
		// index_ is the first empty slot. For example, with slots [A, null, …], tapping a new item
		// B stores it at 1 and labels the card 2.
		int index_ = -1;
		for (int i = 0; i < model.CardsSelected.Count; i++)
		{
			if (model.CardsSelected[i] == null)
			{
				index_ = i;
				break;
			}
		}

		#region Select Single Card
		if (foundIndex == -1)
		{
			model.CardsSelected[index_] = card;
			c.SetNum(index_+1);


			Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		}
		#endregion
		#region Deselect Single Card
		else
		{
			model.CardsSelected[foundIndex] = null;
			c.UnsetNum();

			Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
		}
		#endregion

		var selectedCount = 0;

		// The count is taken from the slots again rather than tracked, so the order in which items
		// were tapped does not matter.
		for (int i = 0; i<model.CardsSelected.Count; i++)
		{
			if (model.CardsSelected[i] != null)
			{
				selectedCount++;
			}
		}
		view.updateSelectNum(selectedCount);


		float exp_temp = UISceneFusion.GetItemExp(model.CardsSelected);
		view.updateExp((int)exp_temp);


		return true;
	}
	void ConfirmButtonChange_(int count)
	{
		confirmButton.interactable = true;
		
	}
	public void ConfirmButton()
	{
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		model.Confirm();
		UISceneManager.Instance.LocalTransition(UIScene.Id.Fusion, model.Model, true);
	}
	/// <summary>
	/// Clears the frame and number on each selected card that is still in the grid. All slots are
	/// then set to null while the list keeps its length, and both counters are reset to 0.
	/// </summary>
	public void CancelMaterialItemSelectionAll()
	{
        if (model == null)
		{
            return;
		}
		foreach(var v in model.CardsSelected)
		{
			if (v != null)
			{
				GridCard gView = view.grid.GetGridModel(v);
				if (gView != null)
				{
					gView.ToggleSelectionFrame();
					gView.UnsetNum();
				}
			}
		}
        model.CardsSelected = model.CardsSelected.Select(x => { x = null; return x; }).ToList();
        view.updateExp(0);
		view.updateSelectNum(0);
	}
}
