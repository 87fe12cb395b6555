/*
 * Scene wrapper for base selection. Load hands the incoming model to the controller, and OnBack
 * reacts to whichever model a returning scene passes. SortButton opens the sort popup seeded with
 * the current pool and the controller's sort settings.
 */
using UnityEngine;

public class PushLimitsSelectScene : UIScene
{
	public PushLimitsSelectBaseController controller;

	private PushLimitsSelectModel model_;
    private CharacterSortModel sortModel_;

	public override void Load(IModel data)
	{
		model_ = data as PushLimitsSelectModel;
		controller.Dispatch(model_);
	}

	public override void OnBack(IModel data)
    {
        // A result from the sort popup returns early, after the presorted dispatch.
        if(data as CharacterSortModel != null)
        {
            sortModel_ = data as CharacterSortModel;
            controller.Dispatch(model_, sortModel_);
            return;
        }
        // Every other return dispatches once here; a CharacterDetailsModel then dispatches a
        // second time after the lock change is applied.
        if(data as PushLimitsSelectModel != null)
        {
            model_ = data as PushLimitsSelectModel;
            controller.Dispatch(model_);
        }
        else
        {
            controller.Dispatch(model_);
        }
        if(data as CharacterDetailsModel != null)
        {
            controller.SetCharacterDetailsModel(data as CharacterDetailsModel);
            controller.Dispatch(model_);
        }
    }

    public void SortButton()
    {
        // Does nothing while the sort popup is already on top, so repeated taps do not stack it.
        if(UISceneManager.Instance.currentScenes.Peek() != Id.CharacterSortPopup)
        {
			Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();
            UISceneManager.Instance.SetCheckpoint();
            if(sortModel_ == null)
            {
                sortModel_ = new CharacterSortModel(model_.cardPool);
            }
            else
            {
                sortModel_.Pool = model_.cardPool;
            }
            // The popup opens with the controller's current sort type and direction.
            sortModel_.sort_type = controller.sortType;
            sortModel_.is_upper = controller.isUpper;
            UISceneManager.Instance.Transition(Id.CharacterSortPopup, sortModel_, false);
        }
    }
}
