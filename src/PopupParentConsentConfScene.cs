/*
 * Casts the loaded model to ShopBuyItemModel and passes it to the consent controller's Dispatch.
 */
using UnityEngine;
using UnityEngine.Events;

public class PopupParentConsentConfScene : UIScene
{
    public PopupParentConsentConfController controller;
    public override void Load(IModel data)
    {
        controller.Dispatch((ShopBuyItemModel)data);
    }
}
