/*
 * Loads the use-policy popup. It gets a static URL for the policy HTML page, builds a popup model
 * from it that carries over the callbacks of any model passed in, and dispatches that model to the
 * popup controller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupUsePolicyScene : UIScene
{
    public PopupController controller;

    public override void Load(IModel data)
    {
        string uri = QuavoVio.APIManager.Instance.GetAWSStaticURL("UsePolicy.html");
        PopupModel popup = null;
        if (data != null)
        {
            popup = new PopupModel(uri,((PopupModel)data).callbacks);
        }
        else
        {
            popup = new PopupModel(uri, (Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>)null);
        }

        controller.Dispatch(popup);
    }
}
