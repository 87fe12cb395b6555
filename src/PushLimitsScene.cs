/*
 * Hosts the limit-break screen. RequestScene creates a fresh model, optionally presetting a user
 * card id from the option string, and runs its ApiRequest. Load hands that model to the controller
 * and clones the tutorial popup while the tutorial flag is 0. OnBack reapplies picker results or
 * lock changes and redraws.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PushLimitsScene : UIScene
{
    public PushLimitsController controller;
    public PopupView tutorial_prefab;

    #region API Timing

    public override void Load(IModel data)
    {
        // Uses the scene's model from RequestScene, not the data argument.
        controller.Dispatch((PushLimitsModel)model);
        if(UserLoginManager.Instance.TutorialCharacterPushLimit == 0)
        {
            PopupView popup = Utils.Clone<PopupView>(tutorial_prefab, transform, false, false);
        }
    }

    public override void RequestScene(IModel data)
    {
		model = new PushLimitsModel(true);
		// Convert.ToInt32 throws for a non-numeric option.
		if (option != string.Empty)
		{
			((PushLimitsModel)model).presetUserCardId = System.Convert.ToInt32(option);
		}

		UISceneManager.Instance.StartCoroutine(((PushLimitsModel)model).ApiRequest(OnLoadComplete));
    }

	public override void OnBack(IModel data)
	{
		// A PushLimitsModel comes back from the pickers; its base and materials are copied into
		// the controller's model before redrawing.
		PushLimitsModel sceneModel = data as PushLimitsModel;
		if (sceneModel != null)
		{
			controller.model.BaseCard = sceneModel.BaseCard;
			controller.model.MaterialCards = sceneModel.MaterialCards;
			controller.Dispatch(controller.model);
		}
		else
        {
            controller.Dispatch(controller.model);
        }

		// Returning from character details applies the lock change, then redraws again.
		CharacterDetailsModel characterModel = data as CharacterDetailsModel;
		if (characterModel != null)
		{
			controller.SetCharacterDetailsModel(characterModel);
			controller.Dispatch(controller.model);
		}
	}

    #endregion
}
