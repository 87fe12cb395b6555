/*
 * Offers a resource repair on the title screen: a confirmation popup whose OK clears all cached
 * asset bundle data, followed by a completion popup. Display turns off the title scene's own
 * transitions while the popups are open. Cancelling, or closing the completion popup, turns them
 * back on and steps back.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

namespace UI.Panels.Splash
{
    class RepairDataButton : MonoBehaviour
    {
        /// <summary>タイトル画面.</summary>
        UISplashScene uiSplashScene_ = null;

        /// <summary>リソース修復の確認ポップアップを表示する.</summary>
        public void Display()
        {
            if (!this.uiSplashScene_)
            {
                // The title scene component is expected on the parent of this button's object; it
                // is looked up once and then cached.
                this.uiSplashScene_ = this.gameObject.transform.parent.GetComponent<UISplashScene>();
            }
            this.uiSplashScene_.IsTransition = false;

            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();

            UISceneManager.Instance.SetCheckpoint();

            string message = string.Format("キャッシュデータをクリアしますが\nよろしいですか？");
            string anotation = string.Format("※ユーザーデータは削除されません。\n※リソース修復の実行後、\nゲームデータは再ダウンロードされます。\n※ゲームが正常に動作しないなどの場合に実行してください。");

            // On OK the cache is deleted before OnOk_ runs, so the completion popup appears only
            // after AllAssetDataDelete has returned.
            PopupModel popupModel = new PopupModel(
                PopupModel.TitleLabel.TITLE_SYSTEM
                , message
                , anotation
                , new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>{
                    {PopupModel.ComponentLabel.OkBt, (controller, payload) => {AssetBundles.AssetBundleManager.Instance.AllAssetDataDelete(); OnOk_(controller, payload);}},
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
            // Back closes the confirmation before the completion popup opens on a fresh
            // checkpoint.
            UISceneManager.Instance.Back(true);


            UISceneManager.Instance.SetCheckpoint();
            string message = string.Format("リソース修復が完了しました。\nタイトル画面に戻ります。");
            string anotation = string.Format("");
            PopupModel popupModel = new PopupModel(
                PopupModel.TitleLabel.TITLE_SYSTEM
                , message
                , anotation
                , new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>{
                    {PopupModel.ComponentLabel.OkBt, (controller1, payload1) => OnOk1_(controller1, payload1)},
                }
            );

            UISceneManager.Instance.Transition(
                UIScene.Id.PopupMessage,
                popupModel, false, string.Empty);

        }
        /// <summary>
        /// キャンセルボタンが押下されたときに呼び出す
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="payload"></param>
        void OnCancel_(PopupController controller, PopupModel.Payload payload)
        {
            // Cancelling leaves the cached data untouched.
            this.uiSplashScene_.IsTransition = true;
            UISceneManager.Instance.Back(true);
        }

        void OnOk1_(PopupController conrtoller, PopupModel.Payload payload)
        {
            // Closing the completion popup re-enables title transitions, just as cancel does.
            this.uiSplashScene_.IsTransition = true;
            UISceneManager.Instance.Back(true);
        }

    }
}
