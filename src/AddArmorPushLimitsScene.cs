/*
 * Screen for armor limit break. `RequestScene` creates a fresh model, may read a preset armor id
 * from the scene option, and loads data through `ApiRequest`. `Load` then applies the preset and
 * hands the model to the controller. The tutorial popup appears only while its flag is 0, and back
 * navigation re-renders the controller's current model.
 */
using System;
using UnityEngine;
using QuavoVio;
using AW_DataClasses;

/// <summary>
/// 外装 - 限界突破のシーンクラス
/// </summary>
public class AddArmorPushLimitsScene : UIScene
{
    public AddArmorPushLimitsController controller;

    public PopupView tutorial_prefab;

    public override void Load(IModel data)
    {
        if (data != null)
        {
            // With null data the existing model is kept, so a re-entry without data shows the same
            // selection.
            model = (AddArmorPushLimitsModel)data;
        }

        (model as AddArmorPushLimitsModel).PresetBaseCard();

        controller.Dispatch((AddArmorPushLimitsModel)model);

        if(UserLoginManager.Instance.TutorialAddArmorUpgrade == 0) {
            var popup = Utils.Clone(tutorial_prefab, transform, false);
        }
    }

    public override void RequestScene(IModel data)
    {
        model = new AddArmorPushLimitsModel();

        // A non-empty option is parsed as a user armor Id; a non-numeric string makes
        // `Convert.ToInt32` throw.
        if (option != string.Empty) {
            (model as AddArmorPushLimitsModel).presetUserEquipId = Convert.ToInt32(option);
        }

        UISceneManager.Instance.StartCoroutine(model.ApiRequest(OnLoadComplete));
    }

    public override void OnBack(IModel data)
    {
        // Uses the controller's model, not `data`, so the current selection is redrawn.
        controller.Dispatch(controller.model);
    }
}
