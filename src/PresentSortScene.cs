/*
 * Casts the loaded model to PopupModel and dispatches it to the sort controller.
 */
using UnityEngine;
using UnityEngine.Events;

public class PresentSortScene : UIScene
{
    public PresentSortController controller;
    public override void Load(IModel data)
    {
        controller.Dispatch((PopupModel)data);
    }
}
