/*
 * Confirms the sale of the selected items. Dispatch stores the model and shows it. The OK button
 * sends one sell request per selected item, one after another. When the last request calls back, a
 * result popup reports TotalPrice, and its close button returns to the item-sell scene. data_ must
 * be set by Dispatch before OK is pressed.
 */
using UnityEngine;

public class ItemSellConfirmController : Controller<ItemSellConfirmModel>
{
    public ItemSellConfirmView view;
    public ItemSellConfirmModel data_;
    /// <summary>
    /// Counts the requests still to start; it is decremented before each request, so it also serves
    /// as the array index.
    /// </summary>
    private int counter_;

    public override void Dispatch(ItemSellConfirmModel data)
    {
        data_ = data;
        Display(data);
    }

    public void Display(ItemSellConfirmModel data)
    {
        if (data.models_ == null) return;
        view.Display(data);
    }

    public void OnClickCancelButton()
    {
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
        UISceneManager.Instance.Back();
    }

    public void OnClickOKButton()
    {
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
        // With three models, requests go to index 2, then 1, then 0, each started only from the
        // previous request's callback.
        counter_ = data_.models_.Length;
        RequestSellItem();
    }

    public void RequestSellItem()
    {
        counter_--;
        UISceneManager.Instance.StartCoroutine(
            (data_.models_)[counter_].ApiRequest(
                () => CheckSellFinish()
                )
            );
    }

    public void CheckSellFinish()
    {
        if(counter_ <= 0) ShowDialogSellItemFinish();
        else RequestSellItem();
    }

    public void ShowDialogSellItemFinish()
    {
        string titleText = string.Format("アイテムを売却して、\n{0} LC獲得しました", data_.TotalPrice);
        string bodyText = " ";

        UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessageClose, new PopupModel(PopupModel.TitleLabel.ItemSellResult, titleText, bodyText, new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
        {
                {
                    PopupModel.ComponentLabel.CloseBt, (c, p) =>
                    {
                        UISceneManager.Instance.Transition(UIScene.Id.ItemSell);
                    }
                },
        }));
    }
}
