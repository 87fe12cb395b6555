/*
 * Scene for choosing card materials. It passes its model to the controller and handles data
 * returned from child scenes. OnBack checks the type of the returned data: sort settings are
 * stored and dispatched with the model, while a material or character-details model causes a
 * redispatch of the stored model. SortButton opens the sort popup and seeds it with the pool and
 * the controller's current sort order.
 */
using AW_MasterManager;
using UnityEngine;

public class UISceneFusionSelectMaterial : UIScene
{
	public FusionSelectMaterialController controller;
	private FusionSelectMaterialModel model_;
	private CharacterSortModel sortModel_;

	public override void Load(IModel data)
	{
		model_ = data as FusionSelectMaterialModel;
		controller.Dispatch(model_);
	}
	public override void OnBack(IModel data)
	{
		CharacterSortModel sortData = data as CharacterSortModel;
		if (sortData != null)
		{
			this.sortModel_ = sortData;
			// The sort settings are kept, so later SortButton calls reuse this object.
			this.controller.Dispatch(this.model_, this.sortModel_);
			return;
		}

		FusionSelectMaterialModel m = data as FusionSelectMaterialModel;
		if (m != null)
		{
			if (model_ != null)
			{
				// The existing model_ is dispatched again, not the returned m.
				controller.Dispatch(model_);
			}
			return;
		}

		CharacterDetailsModel cM = data as CharacterDetailsModel;
		if (cM != null)
		{
			controller.SetCharacterDetailsModel(cM);

			controller.Dispatch(model_);
			return;
		}
	}
	public void SortButton()
	{
		// Does nothing when the sort popup is already on top of the scene stack.
		if (UISceneManager.Instance.currentScenes.Peek() != UIScene.Id.CharacterSortPopup)
		{
			Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();
			// A checkpoint is set before the transition so the scene can be returned to later.
			UISceneManager.Instance.SetCheckpoint();
			if (sortModel_ == null)
			{
				sortModel_ = new CharacterSortModel(model_.pool);
			}
			else
			{
				sortModel_.Pool = model_.pool;
			}

			sortModel_.sort_type = controller.sortType;
			sortModel_.is_upper = controller.isUpper;

			UISceneManager.Instance.Transition(UIScene.Id.CharacterSortPopup, sortModel_);
		}
	}
}
