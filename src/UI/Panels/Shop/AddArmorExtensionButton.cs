/*
 * Lets the player spend 60 stardust stones to raise the enhanced-armament slot cap by up to five.
 * Display opens an OK/Cancel popup. Its OK handler rechecks the cap and the stone count, then runs
 * ApiRequest as a coroutine that posts the purchase, polls APIManager until it finishes and
 * reloads the shared user status and stone models. CallBackOnOk then reports the result or hands
 * over to update, takeover, maintenance or error handling. ShopScene.IsTransition is cleared in
 * Display and set back to true when the flow ends through cancel, close, an error popup or a
 * failed call.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using QuavoVio;
using AW_API_PostCreate;
using AW_MasterManager;

namespace UI.Panels.Shop
{
    /// <summary>
    /// shopSceneObject must be assigned in the Inspector before Display runs, because Display reads
    /// the ShopScene from it.
    /// </summary>
    public class AddArmorExtensionButton : MonoBehaviour
    {
        /// <summary>
        /// Keys for loadId; the single member maps to the request id of the slot-extension call.
        /// </summary>
        private enum loadApi
        {
            add_armor_extension,
        }

        // 強化外装枠拡張数
        private const int ExtendNum = 5;

        // ショップ画面複数遷移防止用オブジェクト
        public GameObject shopSceneObject;    // Inspector上で指定
        /// <summary>
        /// Fetched from shopSceneObject on the first Display and reused after that. Unity's null
        /// check also fetches it again if the component was destroyed.
        /// </summary>
        private ShopScene shopScene_;

        /// <summary>
        /// Maps the enum key to an APIManager request id. It is cleared at the start of each
        /// ApiRequest, so Add does not throw on a second purchase.
        /// </summary>
        private Dictionary<int, int> loadId = new Dictionary<int, int>();
        /// <summary>
        /// Result of the last ApiRequest: 0 on success, otherwise the APIManager error code that
        /// CallBackOnOk branches on.
        /// </summary>
        private int err;
        // 拡張前の強化外装最大数
        private int beforeMax_;

        /// <summary>
        /// Entry point for the button. The stone cost shown is the literal 60, which must match the
        /// checks in OnOk_ and the text in CallBackOnOk.
        /// </summary>
        public void Display()
        {
            if (!shopScene_)
                shopScene_ = shopSceneObject.GetComponent<ShopScene>();
            // While this is false, ShopScene.BeforeTransition skips the RowsAnimator exit and
            // completes at once, so the shop rows stay put while popups stack over it.
            shopScene_.IsTransition = false;

            UISceneManager.Instance.SetCheckpoint();

            // 星屑石の必要数
            var stoneNum = 60;
            // 現在の外装最大数
            var nowMax = UserStatusManager.Instance.UserStatusModel.enhanced_armament_max_number;
            // 拡張後の上限外装数
            var extensionMax = nowMax + ExtendNum;
            // 外装最大数チェック
            if (extensionMax > MasterManager.Instanse.Constant.max_ea_box)
                extensionMax = MasterManager.Instanse.Constant.max_ea_box;
            // The preview clamps the new cap to max_ea_box. With a current cap of 50 and a master
            // max of 100 it shows 50 ⇒ 55; with a current cap of 98 it shows 98 ⇒ 100.
            var message = string.Format("星屑石を{0}個消費して、\n" +
                                        "強化外装枠の上限を拡張しますか?\n\n" +
                                        "{1}個 ⇒ {2}個",
                                        stoneNum,
                                        nowMax,
                                        extensionMax
                                        );
            var caption = string.Empty;
            UISceneManager.Instance.Transition(UIScene.Id.PopupMessageQuestion,
                                               new PopupModel(PopupModel.TitleLabel.EXTENSION_ARMOR_SLOT,
                                                              message,
                                                              caption,
                                                              new Dictionary<PopupModel.ComponentLabel,
                                                                             System.Action<PopupController, PopupModel.Payload>>
                                                                             {
                                                                             { PopupModel.ComponentLabel.OkBt,     (controller, payload) => OnOk_(controller, payload) },
                                                                             { PopupModel.ComponentLabel.CancelBt, (controller, payload) => OnCancel_(controller, payload) }
                                                                             }
                                                             ),
                                               false);
        }

        /// <summary>
        /// Runs when OK is pressed, with the question popup still shown. It reads the models again
        /// rather than trusting the values Display showed.
        /// </summary>
        private void OnOk_(PopupController controller, PopupModel.Payload payload)
        {
            // 整合性確認
            var userStatus    = UserStatusManager.Instance.UserStatusModel;
            // Only a cap exactly equal to max_ea_box counts as full. Paid and free stones are
            // summed against the same literal 60, so 30 paid plus 25 free (55) is refused.
            var userStone      = UserStatusManager.Instance.UserStoneModel;

            // 現在の強化外装枠が最大数
            if( userStatus.enhanced_armament_max_number == MasterManager.Instanse.Constant.max_ea_box )
            {
                // エラーポップアップ表示
                this.ErrorAddArmorMaxPopup();
            }
            // 星屑石不足
            else if( userStone.paidStone + userStone.freeStone < 60)
            {
                // エラーポップアップ表示
                this.ErrorStonePopup();
            }
            else
            {
                // Kept so CallBackOnOk can report how many slots the server actually added.
                beforeMax_ = userStatus.enhanced_armament_max_number;
                // The connecting indicator starts here and is ended by the first line of
                // CallBackOnOk, whatever branch follows.
                UISceneManager.Instance.StartConnect(0.5f);
                // The coroutine is started on UISceneManager, so its lifetime follows that object
                // rather than this button.
                UISceneManager.Instance.StartCoroutine(ApiRequest(CallBackOnOk));
            }
        }

        /// <summary>
        /// Posts SHOP_BUY_EA_EXTEND with the common user id and UUID fields and waits for the
        /// reply. On success it copies user_status and user_stone into the shared models. The
        /// callback runs after both success and failure, so it must read err.
        /// </summary>
        public IEnumerator ApiRequest(System.Action callback = null)
        {
            int id = -1;
            int user_id = UserLoginManager.Instance.UserId;
            string uuid = UserLoginManager.Instance.UUid;

            APIManager.Instance.init(false);
               loadId.Clear();

            Dictionary<string,string> postData = PostCreate.PostUserCommon (user_id, uuid);
            id = APIManager.Instance.CallStack(APIDefine.API_IDS.SHOP_BUY_EA_EXTEND, postData);
            loadId.Add ((int)loadApi.add_armor_extension, id);

            // The required order is init, then CallStack to queue the request, then CallRun to
            // send it.
            APIManager.Instance.CallRun (null, true, true);

            // Checks once per frame; the loop ends only when isFinish returns true.
            while (!APIManager.Instance.isFinish ()) {
                yield return null;
            }

            // Reset after the wait so a failure code from an earlier purchase cannot carry into
            // this one.
            err = 0;

            int api_err = APIManager.Instance.isErr (loadId [(int)loadApi.add_armor_extension]);
             
            if (api_err == 0) {
                Dictionary<string,object> data = APIManager.Instance.getData( loadId[(int)loadApi.add_armor_extension]);

                // A successful reply must hold both keys as dictionaries; a missing key or another
                // type throws here.
                Dictionary<string,object> user_status   = (Dictionary<string,object>)data["user_status"];
                Dictionary<string,object> user_stone    = (Dictionary<string,object>)data["user_stone"];

                UserStatusManager.Instance.UserStatusModel.init(user_status);
                 UserStatusManager.Instance.UserStoneModel.init(user_stone);

            } else {
                err = api_err;
            }
            if (null != callback) callback();
        }

        /// <summary>
        /// The checks run in a fixed order: a pending app update comes first, then a takeover id
        /// that differs from APIManager's, then the purchase result. The first two branches show no
        /// result popup and never read err.
        /// </summary>
        public void CallBackOnOk()
        {
            UISceneManager.Instance.EndConnect();
            //複垢チェック
            //アップデートチェック
            if (MasterManager.Instanse.needUpdate && MasterManager.Instanse.isUpdatePopup)
            {
                GameUtils.showUpdate();
            } 
            else if(UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != APIManager.Instance.takeover_id_str)
            {
                GameUtils.TakeOverUpdate();
            }
            else if (err == 0) {
                UserStatusManager.Instance.RefreshDisplay();   // 表示を最新に
                // The back step leaves the question popup that has stayed open since OK. The
                // checkpoint is then reset before the result popup opens.
                UISceneManager.Instance.Back(true);
                UISceneManager.Instance.ClearCheckpoint();
                UISceneManager.Instance.SetCheckpoint();

                // 星屑石の必要数
                var stoneNum = 60;

                // The count is the server's new cap minus beforeMax_. A raise from 95 to 100
                // reports 5, and a raise clipped at the cap reports less than ExtendNum.
                var message = string.Format("星屑石を{0}個消費して、\n" +
                                            "強化外装枠の上限を{1}つ拡張しました。",
                                            stoneNum, UserStatusManager.Instance.UserStatusModel.enhanced_armament_max_number - beforeMax_
                                            );
                var caption = string.Empty;
                UISceneManager.Instance.Transition(UIScene.Id.PopupMessageClose,
                                                   new PopupModel(PopupModel.TitleLabel.EXTENSION_ARMOR_SLOT,
                                                                  message,
                                                                  caption,
                                                                  new Dictionary<PopupModel.ComponentLabel,
                                                                                 System.Action<PopupController, PopupModel.Payload>> { { PopupModel.ComponentLabel.CloseBt, (controller1, payload1) => OnClose_(controller1, payload1) } }
                                                                 ),
                                                   false);
            }
            else if( (int)APIManager.APIErrorCodes.API_ERROR_MAINTENANCE == err ) {
                // The flag is restored before handing over to the maintenance or generic error
                // flow, so later transitions out of the shop animate again.
                shopScene_.IsTransition = true;
                GameUtils.Maintenance();
            }
            else {
                shopScene_.IsTransition = true;
                GameUtils.Error (err);
            }
        }

        /// <summary>
        /// The listener is added before Back so that it catches the end of this back transition;
        /// the error popup then opens only after that transition has finished.
        /// </summary>
        private void ErrorStonePopup()
        {
            UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackErrorStonePopup);
            UISceneManager.Instance.Back(true);
        }
        private void CallBackErrorStonePopup(UIScene s)
        {
            // Removes itself first, so it runs for this one transition and not for later ones.
            UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackErrorStonePopup);
            // The popup's OK button restores IsTransition and goes back.
            UISceneManager.Instance.LocalTransition (UIScene.Id.PopupMessage,
                                                     new PopupModel (PopupModel.TitleLabel.EMERGENCE_NOTIFICATION,
                                                                     "星屑石が不足しています",
                                                                     string.Empty,
                                                                     new Dictionary<PopupModel.ComponentLabel,System.Action<PopupController, PopupModel.Payload>> { { PopupModel.ComponentLabel.OkBt, (controller, payload) => { shopScene_.IsTransition = true; UISceneManager.Instance.Back(true); } } }
                                                     ),
                                                     true);
        }

        /// <summary>
        /// Same chaining as ErrorStonePopup, used when the cap already equals max_ea_box.
        /// </summary>
        private void ErrorAddArmorMaxPopup()
        {
            UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackErrorAddArmorMaxPopup);
            UISceneManager.Instance.Back(true);
        }
        private void CallBackErrorAddArmorMaxPopup(UIScene s)
        {
            UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackErrorAddArmorMaxPopup);
            UISceneManager.Instance.LocalTransition (UIScene.Id.PopupMessage,
                                                     new PopupModel (PopupModel.TitleLabel.EMERGENCE_NOTIFICATION,
                                                                     "強化外装枠が最大のため、拡張できませんでした。",
                                                                     string.Empty,
                                                                     new Dictionary<PopupModel.ComponentLabel,System.Action<PopupController, PopupModel.Payload>> { { PopupModel.ComponentLabel.OkBt, (controller, payload) => { shopScene_.IsTransition = true; UISceneManager.Instance.Back(true); } } }
                                                     ),
                                                     true);
        }

        /// <summary>
        /// Cancel, and the success popup's close below, undo Display's IsTransition = false before
        /// going back.
        /// </summary>
        private void OnCancel_(PopupController controller, PopupModel.Payload payload)
        {
            shopScene_.IsTransition = true;
            UISceneManager.Instance.Back(true);
        }

        private void OnClose_(PopupController conrtoller, PopupModel.Payload payload)
        {
            shopScene_.IsTransition = true;
            UISceneManager.Instance.Back(true);
        }
    }
}
