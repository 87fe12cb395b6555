/*
 * Handles a consent step before a store purchase. Dispatch stores the shop model, and each button
 * then either calls a hook on that model or, when the hook is null, falls back to UISceneManager
 * navigation. OK starts a store purchase. On success it reports revenue, sends a server purchase
 * request and shows a completion popup. Dispatch must run before any handler, since all of them
 * read data_.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class PopupParentConsentConfController : Controller<ShopBuyItemModel>
{
    /// <summary>
    /// Set by Dispatch and read by every click handler and purchase callback.
    /// </summary>
    private ShopBuyItemModel data_;
    public PopupParentConsentConfView view;
    public GameObject NativeCoverPrefab;
    /// <summary>
    /// Created on OK and destroyed in OnDisable.
    /// </summary>
    private GameObject native_cover;

    public override void Dispatch(ShopBuyItemModel data)
    {
        data_ = data;
        view.Display(data);
    }

    public void OnClickUsePolicy()
    {
        // Only the close-button action is supplied here; the title is empty and options is a
        // single space.
        PopupModel.TitleLabel titlelabel = 0;
        Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>> component = new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>();
        string title = String.Empty;
        string options = " ";
        // Closing the policy prefers the caller's hook and otherwise steps back one scene.
        component.Add(PopupModel.ComponentLabel.CloseBt, (controller, payload) =>
        {
            if (data_.onClickUsePolicyClose != null)
            {
                data_.onClickUsePolicyClose();
            }
            else if (UISceneManager.Instance != null)
            {
                UISceneManager.Instance.Back(true);
            }
        });
        PopupModel popup = new PopupModel(titlelabel, title, options, component);
        if (data_.onClickUsePolicy != null)
        {
            data_.onClickUsePolicy(popup);
        }
        else
        {
            // Without a caller hook, a checkpoint is set in the scene manager and the policy popup
            // is opened as a local transition.
            if (UISceneManager.Instance != null)
            {
                UISceneManager.Instance.SetCheckpoint();
            }
            if (UISceneManager.Instance != null)
            {
                UISceneManager.Instance.LocalTransition(UIScene.Id.PopupUsePolicy, popup, true);
            }
        }
    }
    public void OnClickCancel()
    {
        if (data_.onCallParentConfCancel != null)
        {
            data_.onCallParentConfCancel();
        }
        else
        {
            if (UISceneManager.Instance != null)
            {
                // The listener is registered before Back so that, when the back transition ends,
                // CallBackClickCancel reopens the buy confirmation with the same model.
                UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackClickCancel);
            }
            if (UISceneManager.Instance != null)
            {
                UISceneManager.Instance.Back(true);
            }
        }
    }
    public void CallBackClickCancel(UIScene s)
    {
        if (UISceneManager.Instance != null)
        {
            // The listener removes itself first, so it runs once per cancel and is not fired by
            // later transitions.
            UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackClickCancel);
        }
        if (UISceneManager.Instance != null)
        {
            UISceneManager.Instance.Transition(UIScene.Id.ShopBuyItemConf, data_, true);
        }
    }
    public void OnClickOk()
    {
        // The cover is parented to this object's parent and kept so OnDisable can destroy it.
        native_cover = Utils.CloneObject(NativeCoverPrefab, this.transform.parent);
        Debug.Log("PopupParentConsentConfController.OnClickOk");

        if (UISceneManager.Instance != null)
        {
            UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackClickOk);
        }
        string GUid = null;
        // The logged-in user's id is passed to the store purchase along with the product id.
        GUid = UserLoginManager.Instance.UUid;

        // Immediate failures come back as the return value; later results arrive through OnSuccess
        // or OnFailure.
        Purchaser.BuyFailureReason ret = Purchaser.Latest.BuyProductID(data_.StoneData.ProductId, GUid, OnSuccess, OnFailure);
        if (ret != Purchaser.BuyFailureReason.NoError)
        {
            // On an immediate failure the caller's error hook runs if set; otherwise the popup
            // closes by stepping back.
            if (data_.onCallBuyConfError != null)
            {
                data_.onCallBuyConfError();
            }
            else if (UISceneManager.Instance != null)
            {
                UISceneManager.Instance.Back(true);
            }
        }
    }
    /// <summary>
    /// This listener removes itself and then opens the ShopBuyItem scene with no model.
    /// </summary>
    public void CallBackClickOk(UIScene s)
    {
        if (UISceneManager.Instance != null)
        {
            UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackClickOk);
        }
        if (UISceneManager.Instance != null)
        {
            UISceneManager.Instance.Transition(UIScene.Id.ShopBuyItem, null, true);
        }
    }
    void OnSuccess(Product product)
    {
        Debug.Log("PopupParentConsentConfController.OnSuccess");
        // AdjustManager 購入後処理
        ShopBuyItemModel.ReceiptData receipt_data = JsonUtility.FromJson<ShopBuyItemModel.ReceiptData>(product.receipt);
        AdjustManager.TrackRevenue(System.Convert.ToDouble(product.metadata.localizedPrice), // 売上を送信
               product.metadata.isoCurrencyCode,          // 通貨単位送信
               receipt_data.TransactionID);               // レシートを送信
        // The server purchase request runs as a coroutine on this component. Its completion
        // callback notifies the caller's success hook and then shows the result.
        StartCoroutine(ShopBuyItemModel.PurchaseRequest(product,
            () =>
            {
                Debug.Log(data_.onCallBuyConfSuccess != null);
                if (data_.onCallBuyConfSuccess != null)
                {
                    data_.onCallBuyConfSuccess();
                }
                //購入後ポップアップを出す
                if (UISceneManager.Instance != null)
                {
                    // With a scene manager, a completion message popup is shown whose OK button
                    // opens the ShopBuyItem scene. Only when there is no scene manager is
                    // onCallBuyConfSuccessResult called with the model.
                    UISceneManager.Instance.LocalTransition(
                                        UIScene.Id.PopupMessage,
                                        new PopupModel(
                                            PopupModel.TitleLabel.BuyStone,
                                            String.Format("[{0}]の購入が完了しました", data_.StoneData.Name),
                                            String.Empty,
                                            new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>
                                            {
                                                {
                                                    PopupModel.ComponentLabel.OkBt,
                                                    (controller1, payload1) =>
                                                    {
                                                        UISceneManager.Instance.Transition(UIScene.Id.ShopBuyItem, null, true);
                                                    }
                                                }
                                            }),
                                        true);
                }
                else if (data_.onCallBuyConfSuccessResult != null)
                {
                    data_.onCallBuyConfSuccessResult(data_);
                }
            }));
    }

    void OnFailure(Product product, PurchaseFailureReason reason)
    {
        // Store failures follow the same pattern as immediate ones: the caller's hook if set,
        // otherwise step back.
        if (data_.onCallBuyConfFailed != null)
        {
            data_.onCallBuyConfFailed();
        }
        else if (UISceneManager.Instance != null)
        {
            UISceneManager.Instance.Back(true);
        }
    }
    void OnDisable()
    {   //ローカルで生成したオブジェクトの削除
        if (native_cover != null)
        {
            Destroy(native_cover);
        }

    }
}
