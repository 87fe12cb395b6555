/// <summary>
/// Opens the shop's two legal-notice pages. Each public method asks APIManager for the hosted
/// static URL of a named page and shows it in a close-only popup over the current scene. ShopModel
/// adds nothing to Model and Dispatch ignores its data, so the controller holds no state between
/// calls.
/// </summary>
public class ShopController : Controller<ShopController.ShopModel>
{
    public class ShopModel : Model
    {
    }

    /// <summary>
    /// Does nothing with the incoming model; the behaviour sits in the two button methods below.
    /// </summary>
    public override void Dispatch(ShopController.ShopModel data)
    {
    }

    /// <summary>
    /// 特定商取引法ボタン押下時の処理
    /// </summary>
    public void NavigateDisclaimer1()
    {
        var url = string.Empty;
        // The page name alone picks the content, and the empty string above is overwritten
        // unconditionally before use.
        url = QuavoVio.APIManager.Instance.GetAWSStaticURL("shiketsu.html");  
        // The popup gets the URL where other popups take a message. CloseBt is the only handler
        // wired, and it calls Back(true) to leave the popup.
        UISceneManager.Instance.LocalTransition (UIScene.Id.PopupMessageClose, 
                                                 new PopupModel (PopupModel.TitleLabel.COMPANY_REGULATIONS, //ウェブビューの専用ラベル
                                                                 url, 
                                                                 new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, 
                                                                                                           System.Action<PopupController, PopupModel.Payload>> { { PopupModel.ComponentLabel.CloseBt, (controller, payload) => UISceneManager.Instance.Back (true) } }
                                                 ),
                                                 false);
    }

    /// <summary>
    /// 資金決済法ボタン押下時の処理
    /// </summary>
    public void NavigateDisclaimer2()
    {
        var url = string.Empty;
        // Same flow as NavigateDisclaimer1 with a different page name and title label; keep the
        // two popup setups in step when changing either.
        url = QuavoVio.APIManager.Instance.GetAWSStaticURL("tokusyo.html");  
        UISceneManager.Instance.LocalTransition (UIScene.Id.PopupMessageClose, 
                                                 new PopupModel (PopupModel.TitleLabel.COMMERCIAL_TRANSACTION, //ウェブビューの専用ラベル
                                                                 url, 
                                                                 new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, 
                                                                                                           System.Action<PopupController, PopupModel.Payload>> { { PopupModel.ComponentLabel.CloseBt, (controller, payload) => UISceneManager.Instance.Back (true) } }
                                                 ),
                                                 false);
    }
}
