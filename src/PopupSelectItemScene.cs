/*
 * Casts the loaded model to PopupSelectItemModel and passes it to the controller's Dispatch.
 */
using UnityEngine;
using UnityEngine.Events;

public class PopupSelectItemScene : UIScene
{
    public PopupSelectItemController controller;
    public override void Load(IModel data)
    {
        controller.Dispatch((PopupSelectItemModel)data);
    }
}
