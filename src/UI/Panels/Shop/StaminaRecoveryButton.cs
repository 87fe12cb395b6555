/*
 * Lets the player spend stones to restore AE from the shop, through a chain of popups and one
 * server call. Display shows a confirmation with the cost read from master data. OnOk_ checks that
 * AE is below its maximum and that paid plus free stones cover the cost; if not, it backs out and
 * shows an error popup once the transition ends. On success it runs ApiRequest, which sends
 * SHOP_BUY_AE_RECOVER, waits for it, refreshes the user models or records the error code in err,
 * then calls CallBackOnOk to pick the result screen. The shop's IsTransition is cleared when the
 * flow opens and set again on cancel, close, maintenance or error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UI;

namespace UI.Panels.Shop
{
    public class StaminaRecoveryButton : MonoBehaviour
    {
        /// <summary>
        /// Scene object whose ShopScene component is looked up on the first Display and cached in
        /// shopScene_.
        /// </summary>
        public GameObject shopSceneObject;
        ShopScene shopScene_ = null;

        /// <summary>通信結果のエラーコード</summary>
        private int err;

        /// <summary>通信用ID一覧</summary>
        enum loadApi
        {
            /// <summary>
            /// Used only as a key into loadId; its value 0 maps to the request id returned by
            /// CallStack.
            /// </summary>
            recov_action_enegy, // AE回復(データ受理のみ)
        }


        /// <summary>通信用のIDと進捗を記録しておく</summary>
        Dictionary<int, int> loadId = new Dictionary<int, int>();

        /// <summary>AE回復の確認ポップアップを表示する.</summary>
        public void Display()
        {
            // Unity's object truth test also treats a destroyed component as missing, so in that
            // case the lookup runs again.
            if (!this.shopScene_)
            {
                
                this.shopScene_ = this.shopSceneObject.GetComponent<ShopScene>();
            }
            // Keeps the shop from starting its own transitions while this popup flow is open.
            this.shopScene_.IsTransition = false;
            UISceneManager.Instance.SetCheckpoint();
            int cost = AW_MasterManager.MasterManager.Instanse.Constant.Stone.ae_recover;
            string message = string.Format("\n星屑石を{0}個消費して、\nAEを回復しますか?", cost);
            string anotation = string.Empty;

            PopupModel popupModel = new PopupModel(
                PopupModel.TitleLabel.TITLE_STAMINA_RECOVERY
                , message
                , anotation
                , new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>{
                    {PopupModel.ComponentLabel.OkBt, (controller, payload) => OnOk_(controller, payload)},
                    {PopupModel.ComponentLabel.CancelBt, (controller, payload) => OnCancel_(controller, payload)}
                }
            );

            UISceneManager.Instance.Transition(
                UIScene.Id.PopupMessageQuestion,
                popupModel, false, string.Empty);

        }

        /// <summary>
        /// OKボタンが押下されたときに呼び出す
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="payload"></param>
        void OnOk_(PopupController controller, PopupModel.Payload payload)
        {
            // ユーザ情報を取得
            UserStatusModel user_status = UserStatusManager.Instance.UserStatusModel;
            UserStoneModel user_stone = UserStatusManager.Instance.UserStoneModel;

			// 現在のスタミナがマックスだった場合は、回復できない
			if(user_status.ingame_now_stamina >= user_status.max_stamina)
            {
				// Equal counts as full: with 100 of 100 AE the request is refused before any
				// stones are checked.
				this.ErrorStaminaPopup();
				return;
			}
            // 所持している石を取得
            int stonePerSeeds = user_stone.paidStone + user_stone.freeStone;
            // マスタデータから必要な石の数を取得
            int stonePerRank = AW_MasterManager.MasterManager.Instanse.Constant.Stone.ae_recover;

            // Paid and free stones are pooled, and only a strictly smaller total fails. With 30
            // paid, 20 free and a cost of 50, the purchase goes ahead.
            if (stonePerSeeds < stonePerRank)
            {
                // 所持している石の数が必要数よりも足りなかったときのエラー処理
                this.ErrorStonePopup();
                return;
            }

            // 通信開始
            UISceneManager.Instance.StartConnect();
            // The coroutine runs on UISceneManager's instance rather than on this component.
            // CallBackOnOk runs only after the response has been handled.
            UISceneManager.Instance.StartCoroutine(ApiRequest(() => CallBackOnOk()));



        }
        /// <summary>
        /// Sends the AE recovery request with the logged-in user's id and UUID, and yields each
        /// frame until the API manager reports it is finished. It then stores the outcome in err
        /// and in the user models before invoking callback.
        /// </summary>
        public IEnumerator ApiRequest(System.Action callback = null)
        {
            int id = -1;
            int user_id = UserLoginManager.Instance.UserId;
            string uuid = UserLoginManager.Instance.UUid;

            QuavoVio.APIManager.Instance.init(false);

            // 本通信用情報を初期化
            loadId.Clear();
            Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
            // CallStack queues the request and returns an id, which is used later to read its
            // error code and data.
            id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.SHOP_BUY_AE_RECOVER, postData
                );

            // 本通信情報を格納
            loadId.Add((int)loadApi.recov_action_enegy, id);

            // 通信スタートー
            QuavoVio.APIManager.Instance.CallRun(null);

            // 本通信終了まで待機
            while (QuavoVio.APIManager.Instance.isFinish() == false)
            {
                // Yields one frame per pass, so the UI keeps running while the request is in
                // flight.
                yield return null;
            }

            // Reset here so that a failure from an earlier purchase does not carry over into this
            // one.
            err = 0;
            {
                int api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.recov_action_enegy]);
                if (api_err == 0)
                {
                    var data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.recov_action_enegy]);
                    // A zero error code is taken to mean the response holds user_status and
                    // user_stone dictionaries. Both models are rebuilt from them, so the new AE
                    // and stone counts are in place before the callback refreshes the display.
                    var t_user_status = (Dictionary<string, object>)data["user_status"];
                    var t_user_stone = (Dictionary<string, object>)data["user_stone"];

                    UserStatusManager.Instance.UserStatusModel.init(t_user_status);
                    UserStatusManager.Instance.UserStoneModel.init(t_user_stone);
                }
                else
                {
                    // The nonzero code is kept for CallBackOnOk, which treats 99 as maintenance
                    // and any other value as a general error.
                    err = api_err;
                }

            }

            if (callback != null)
            {
                callback();
            }



            yield break;
        }
        public void CallBackOnOk()
        {
            // The connection indicator is closed first on every outcome, because StartConnect was
            // called before the request.
            UISceneManager.Instance.EndConnect();

            // The update-required and takeover-ID checks come before the purchase result, so even
            // a successful recovery shows those screens instead of the result popup.
            if (AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup)
            {
                GameUtils.showUpdate();
            }
            else if (UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str)
            {
                //引き継ぎ忘れがないかのチェック
                GameUtils.TakeOverUpdate();
            }
            else if (this.err == 0)
            {
                // UIを最新化
                UserStatusManager.Instance.RefreshDisplay();
                // Back closes the confirmation popup, and the checkpoint is cleared and set again
                // before the result popup opens.
                UISceneManager.Instance.Back(true);
                UISceneManager.Instance.ClearCheckpoint();
                UISceneManager.Instance.SetCheckpoint();

                int cost = AW_MasterManager.MasterManager.Instanse.Constant.Stone.ae_recover;
                string message = string.Format("\n星屑石を{0}個消費して、\nAE最大値の100％分を回復しました。", cost);
                string annotation = string.Empty;

                PopupModel popupModel = new PopupModel(
                    PopupModel.TitleLabel.TITLE_STAMINA_RECOVERY
                    , message
                    , annotation
                    , new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>{
                    {PopupModel.ComponentLabel.CloseBt, (controller1, payload1) => OnClose_(controller1, payload1)},
                    }
                );

                UISceneManager.Instance.Transition(
                    UIScene.Id.PopupMessageClose,
                    popupModel, false, string.Empty);


            }
            else if (this.err == 99)
            {
                // メンテ処理
                this.shopScene_.IsTransition = true;
                GameUtils.Maintenance();
            }
            else
            {
                // エラー処理
                this.shopScene_.IsTransition = true;
                GameUtils.Error(this.err);
            }

           
        }


        /// <summary>
        /// 石の数が足りないときの処理
        /// </summary>
        private void ErrorStonePopup()
        {
            // The error popup has to wait until Back has finished closing the confirmation, so it
            // is opened from an OnTransitionEnd listener rather than here.
            UISceneManager.Instance.OnTransitionEnd.AddListener(this.CallBackErrorStonePopup);
            UISceneManager.Instance.Back(true);
        }

        private void CallBackErrorStonePopup(UIScene scene)
        {
            // The listener removes itself first, so it fires for this one transition only and
            // later transitions do not reopen the popup.
            UISceneManager.Instance.OnTransitionEnd.RemoveListener(this.CallBackErrorStonePopup);
            UISceneManager.Instance.LocalTransition(
                UIScene.Id.PopupMessage,
                 new PopupModel(
                     PopupModel.TitleLabel.TITLE_ERROR
                     , "星屑石が不足しています"
                     , string.Empty
                     , new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>{
                    {PopupModel.ComponentLabel.OkBt, (controller, payload) => { this.shopScene_.IsTransition = true; UISceneManager.Instance.Back(true); }},
                     }
                 ),
                true, string.Empty);

        
        }

        /// <summary>
        /// AEが最大のときの処理
        /// </summary>
        private void ErrorStaminaPopup()
        {
            // Same deferred pattern as ErrorStonePopup, with the AE-full message instead.
            UISceneManager.Instance.OnTransitionEnd.AddListener(this.CallBackErrorStaminaPopup);
            UISceneManager.Instance.Back(true);
        }

        private void CallBackErrorStaminaPopup(UIScene scene)
        {
            UISceneManager.Instance.OnTransitionEnd.RemoveListener(this.CallBackErrorStaminaPopup);
            UISceneManager.Instance.LocalTransition(
                UIScene.Id.PopupMessage,
                 new PopupModel(
                     PopupModel.TitleLabel.TITLE_ERROR
                     , "AEが最大のため、\n回復できませんでした。"
                     , string.Empty
                     , new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>{
                    {PopupModel.ComponentLabel.OkBt, (controller, payload) => { this.shopScene_.IsTransition = true; UISceneManager.Instance.Back(true); }},
                     }
                 ),
                true, string.Empty);
        }


        /// <summary>
        /// キャンセルボタンの処理
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="payload"></param>
        void OnCancel_(PopupController controller, PopupModel.Payload payload)
        {
            // Cancel and Close both hand transitions back to the shop and leave the current popup.
            this.shopScene_.IsTransition = true;
            UISceneManager.Instance.Back(true);
        }

        void OnClose_(PopupController conrtoller, PopupModel.Payload payload)
        {
            this.shopScene_.IsTransition = true;
            UISceneManager.Instance.Back(true);
        }
    }
}
