/*
 * Opens a question popup asking whether to use the item. On OK, it closes that popup and opens a
 * close-only popup with the result text. The cancel and close buttons only log their payload.
 */
using UnityEngine;
using UnityEngine.UI;


internal class ItemUseButton : MonoBehaviour
{
    private ItemModel linkedItem;

    public void OnButtonClick()
    {
        string titleText = "アイテムを使用しますか？";
        string bodyText = string.Empty;

        (UISceneManager.Instance).LocalTransition(UIScene.Id.PopupMessageQuestion, new PopupModel(PopupModel.TitleLabel.ItemUseConfirm, titleText, bodyText,new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
{
    {
        PopupModel.ComponentLabel.OkBt, (controller, payload)=>{
            var Title = "アクションエナジーを最大値の50％分回復しました。";
            var Description = string.Empty;

            // Back is called before the result popup is opened, so the question popup is left
            // first.
            UISceneManager.Instance.Back();

            (UISceneManager.Instance).LocalTransition(UIScene.Id.PopupMessageClose, new PopupModel(PopupModel.TitleLabel.ItemUseResult, Title, Description, new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
            {
                {
                    PopupModel.ComponentLabel.CloseBt, (inner_controller, inner_payload) => Debug.Log(inner_payload)
                },
            }));

        }
    },
    {
        PopupModel.ComponentLabel.CancelBt, (controller, payload) => Debug.Log(payload)
    },
}));
    }
}
