/*
 * Runs the purchase confirmation dialog for one ShopBuyItemModel: Dispatch stores the model and
 * shows it, and OK runs an age check that either routes under-20 users to a parental consent
 * screen or starts a store purchase through Purchaser. Each outcome first calls the matching
 * optional callback on the model and falls back to UISceneManager navigation only when that
 * callback is null. cover is shown while the check or purchase is running and hidden on each
 * outcome, while native_cover is cloned when a purchase starts and destroyed on disable. Dispatch
 * must run before any button handler, since they all read data_.
 */
using System;
using UnityEngine;
using AW_GameTimeManager;
using QuavoVio;
using UnityEngine.Purchasing;

public class ShopBuyConfController : Controller<ShopBuyItemModel>
{
    public ShopBuyConfView view;
    /// <summary>
    /// Set by Dispatch and read by every handler and callback below.
    /// </summary>
    private ShopBuyItemModel data_;

    public GameObject NativeCoverPrefab;
    /// <summary>
    /// Cloned under the parent transform when a purchase starts and destroyed in OnDisable.
    /// </summary>
    private GameObject native_cover;

    public GameObject cover;

    /// <summary>
    /// Resets the cover each time the dialog is shown.
    /// </summary>
    void OnEnable() { cover.SetActive(false); }

    public override void Dispatch(ShopBuyItemModel data)
    {
        this.data_ = data;
        view.Display(data);
    }

    public void onClickOkButton()
    {
        cover.SetActive(true);

        var now          = GameTimeManager.Instance.Now;
        var userBirthday = Convert.ToInt32(UserLoginManager.Instance.BirthYear);
        var userMonth    = Convert.ToInt32(UserLoginManager.Instance.BirthMonth);
        var userDay      = Convert.ToInt32(UserLoginManager.Instance.BirthDay);

        // For someone born in year Y and checked in year Y+20, i starts at 19 and becomes 20 only
        // once the birth month has passed, or within the birth month once the birth day has been
        // reached.
        var i = (now.Year - (userBirthday+1));
        if (userMonth < now.Month) {
            i += 1;
        } else if (userMonth == now.Month && userDay <= now.Day) {
            i += 1;
        }
        // Under 20, no purchase starts: either the model's callback gets false, or the dialog
        // closes and the parental consent screen opens.
        if (i < 20) {
            cover.SetActive(false);

            if (this.data_.onCallBuyConfOk != null) {
                this.data_.onCallBuyConfOk(false, this.data_);
            }else {
                // Registered before Back so that CallBackParentConf runs once the back transition
                // ends; it then removes itself.
                UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackParentConf);
                UISceneManager.Instance.Back(true);
            }
        }else {
            this.onClickOkPayload();
        }
    }

    void onClickOkPayload()
    {
        this.native_cover = Utils.CloneObject(NativeCoverPrefab, transform.parent, false, false);

        Debug.Log("onClickOkPayload");
        string uniqueID = null;
 
        uniqueID = UserLoginManager.Instance.UUid;

        // A result other than None is handled here as an immediate failure, and the dialog's cover
        // is hidden again.
        var pbfr = Purchaser.Latest.BuyProductID(this.data_.StoneData.ProductId, uniqueID, OnSuccess, OnFailure);

        if (pbfr != Purchaser.BuyFailureReason.None)
        {
            cover.SetActive(false);

            if (this.data_.onCallBuyConfError != null) {
                this.data_.onCallBuyConfError ();
            } else {
                UISceneManager.Instance.Back(true);
            }
        }
    }

    private void OnSuccess(UnityEngine.Purchasing.Product product)
    {
        cover.SetActive(false);
        Debug.Log("ShopBuyConfController.OnSuccess");
        // The receipt JSON is parsed only to get the transaction id for revenue tracking, and the
        // localized price is converted to double.
        ShopBuyItemModel.ReceiptData receipt_data = JsonUtility.FromJson<ShopBuyItemModel.ReceiptData>(product.receipt);
        AdjustManager.TrackRevenue(Convert.ToDouble(product.metadata.localizedPrice), product.metadata.isoCurrencyCode, receipt_data.TransactionID);
        // The lambda runs when PurchaseRequest invokes it, inside the started coroutine.
        StartCoroutine(ShopBuyItemModel.PurchaseRequest(product, () => {
            Debug.Log(data_.onCallBuyConfSuccess != null);
            if (this.data_.onCallBuyConfSuccess != null) {
                this.data_.onCallBuyConfSuccess ();
            }

            // When a UISceneManager exists, the completion popup is shown and its OK goes to the
            // item shop; the result callback runs only when there is no manager.
            if (UISceneManager.Instance != null) {
                UISceneManager.Instance.LocalTransition (
                    UIScene.Id.PopupMessage,
                    new PopupModel (
                            PopupModel.TitleLabel.購入完了,
                            $"[{ this.data_.StoneData.Name }]の購入が完了しました",
                            string.Empty,
                            new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> 
                            {
                                { PopupModel.ComponentLabel.OkBt, (controller1, payload1) => { UISceneManager.Instance.Transition(UIScene.Id.ShopBuyItem); } }
                            }
                    ),
                    true, string.Empty
                );
            }else if (this.data_.onCallBuyConfSuccessResult != null) {
                this.data_.onCallBuyConfSuccessResult (this.data_);
            }
        }));
    }

    private void OnFailure(UnityEngine.Purchasing.Product product, UnityEngine.Purchasing.PurchaseFailureReason reason)
    {
        cover.SetActive(false);

        if (this.data_.onCallBuyConfFailed != null) {
            this.data_.onCallBuyConfFailed ();
        } else {
            UISceneManager.Instance.Back(true);
        }
    }


    /// <summary>
    /// Runs once after the back transition and then shows the consent screen with the same item
    /// model.
    /// </summary>
    private void CallBackParentConf(UIScene s){
        UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackParentConf);
        UISceneManager.Instance.LocalTransition (
            UIScene.Id.PopupParentConsentConf, 
            this.data_, 
            true, 
            string.Empty);
    }

    public void onClickCancelButton()
    {
        if (this.data_.onCallBuyConfCancel != null) {
            this.data_.onCallBuyConfCancel ();
        } else {
            UISceneManager.Instance.Back(true);
        }
    }

    /// <summary>
    /// Builds a popup for a static legal page; its close button uses the model's close callback or
    /// Back, and the popup is either handed to the model or opened as the disclaimer scene after a
    /// checkpoint.
    /// </summary>
    public void NavigateDisclaimer1()
    {
        string url_text = string.Empty;

        url_text = APIManager.Instance.GetAWSStaticURL("shiketsu.html");


        PopupModel disclaimer = new PopupModel( 
            PopupModel.TitleLabel.資金決済法,
            url_text,
            new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> 
            {
                { PopupModel.ComponentLabel.CloseBt, (controller, payload) => { 
                    if (this.data_.onCallPopupDesclaimersClose != null) {
                        this.data_.onCallPopupDesclaimersClose();
                    }else {
                        UISceneManager.Instance.Back(true); 
                    }
                } }
            }
        );

        if (this.data_.onCallPopupDesclaimers != null) {
            this.data_.onCallPopupDesclaimers (disclaimer);
        } else {
            UISceneManager.Instance.SetCheckpoint();
            UISceneManager.Instance.LocalTransition (
                UIScene.Id.ShopDisclaimers, 
                disclaimer, 
                false,
                string.Empty
            );
        }
    }

    /// <summary>
    /// Same flow as NavigateDisclaimer1, with a different static page and title.
    /// </summary>
    public void NavigateDisclaimer2()
    {
        string url_text = string.Empty;

        url_text = APIManager.Instance.GetAWSStaticURL("tokusyo.html");

        PopupModel disclaimer = new PopupModel(
            PopupModel.TitleLabel.特定商取引法,
            url_text,
            new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> 
            {
                { PopupModel.ComponentLabel.CloseBt, (controller, payload) => { 
                    if (this.data_.onCallPopupDesclaimersClose != null) {
                        this.data_.onCallPopupDesclaimersClose();
                    }else {
                        UISceneManager.Instance.Back(true); 
                    }
                } }
            }
        );

        if (this.data_.onCallPopupDesclaimers != null) {
            this.data_.onCallPopupDesclaimers (disclaimer);
        } else {
            UISceneManager.Instance.SetCheckpoint();
            UISceneManager.Instance.LocalTransition (
                UIScene.Id.ShopDisclaimers, 
                disclaimer, 
                false,
                string.Empty
            );
        }
    }

    /// <summary>
    /// Removes the cover clone if a purchase created one.
    /// </summary>
    void OnDisable()
    {
        if (this.native_cover != null) {
            Destroy (this.native_cover);
        }
    }
}
