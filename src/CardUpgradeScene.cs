/*
 * Scene wrapper that loads the upgrade model, hands it to CardUpgradeController and dispatches
 * again when the player returns from a selection scene.
 */
using GameEvents;
using UnityEngine.Events;
using KN_StateManager;
using BasicStateMachine = KN_StateManager.BasicStateMachine;
using static Utils;
using UnityEngine;
using System;
using AW_Popup;


using UnityEngine.UI;
using QuestHandler;
using SceneControl;
using SoundUtils;

using GameAnalyticsSDK;
using UnityEngine.Advertisements;

using AW_ScriptableObject;
using AW_GameDefine;
using DG.Tweening;


using AW_APIManager;

using AW_DataClasses;
using AW_MasterManager;



public class CardUpgradeScene : UIScene {
    public CardUpgradeController controller;

	public PopupView tutorial_prefab;

    /// <summary>
    /// Dispatches the scene's own model rather than data, and shows the tutorial popup while the
    /// tutorial flag is 0.
    /// </summary>
    public override void Load (IModel data)
	{
        controller.Dispatch((CardUpgradeModel)model);



		if(UserLoginManager.Instance.TutorialCharacterUpgrade == 0){

			PopupView popObj = Utils.Clone( tutorial_prefab, transform);

		}
	}

    /// <summary>
    /// Sort results are ignored. A returned CardUpgradeModel supplies its base card and materials
    /// before dispatching again, and any other data redispatches the controller's current model.
    /// </summary>
    public override void OnBack(IModel data)
    {
        var modelSort = data as CharacterSortModel;

        if(modelSort == null){
            var model = data as CardUpgradeModel;
            if(model != null)
            {
                ((CardUpgradeModel)this.model).BaseCard = model.BaseCard;
                ((CardUpgradeModel)this.model).MaterialItems = model.MaterialItems;
                controller.Dispatch((CardUpgradeModel)this.model);
            }
            else
            {
                controller.Dispatch(controller.model);
            }
        
        }
       
    }

    /// <summary>
    /// A non-empty option must be numeric, because Convert.ToInt32 parses it into the preset card
    /// id. OnLoadComplete runs after the model's ApiRequest coroutine finishes.
    /// </summary>
    public override void RequestScene(IModel data)
    {
        // initialize the model here.
        model = new CardUpgradeModel(true);

        if (option != string.Empty)
        {
           ((CardUpgradeModel)model).presetUserCardId = Convert.ToInt32(option);
        }

        // have to wait until data is loaded before proceeding, call OnLoadComplete at the appropriate time
        UISceneManager.Instance.StartCoroutine(model.ApiRequest(OnLoadComplete));
    }

}
