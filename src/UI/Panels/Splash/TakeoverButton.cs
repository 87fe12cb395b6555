/*
 * Opens the takeover screen from the title screen, passing a TakeoverModel with an empty message
 * and annotation. Display finds the title scene on the parent object, blocks its transitions and
 * plays the menu sound. OK and Cancel both re-enable those transitions and step back.
 */
using System.Collections.Generic;
using UnityEngine;
using UI;

namespace UI.Panels.Splash
{
    public class TakeoverButton : MonoBehaviour
    {

        /// <summary>タイトル画面.</summary>
        UISplashScene uiSplashScene_ = null;


        /// <summary>
        /// 引き継ぎポップアップを表示
        /// </summary>
        public void Display()
        {
            if (!this.uiSplashScene_)
            {
                // Cached on first use; the title scene must be a component on this object's
                // parent.
                this.uiSplashScene_ = this.gameObject.transform.parent.GetComponent<UISplashScene>();
            }
            this.uiSplashScene_.IsTransition = false;

            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();

            string message = string.Empty;
            string anotation = string.Empty;

            // The TakeoverModel is built with the same title, text and button-map arguments that
            // PopupModel takes elsewhere.
            TakeoverModel popupModel = new TakeoverModel(
                PopupModel.TitleLabel.TITLE_TAKEOVER
                , message
                , anotation
                , new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>{
                    {PopupModel.ComponentLabel.OkBt, (controller, payload) => OnOk_(controller, payload)},
                    {PopupModel.ComponentLabel.CancelBt, (controller, payload) => OnCancel_(controller, payload)}
                }
            );

            UISceneManager.Instance.Transition(
                UIScene.Id.Takeover,
                popupModel ,true, string.Empty);
        }

        /// <summary>
        /// OKボタンが押下されたときに呼び出す
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="payload"></param>
        void OnOk_(PopupController controlloer, PopupModel.Payload payload)
        {
            // OK does the same as Cancel here: it re-enables title transitions and steps back.
            this.uiSplashScene_.IsTransition = true;
            UISceneManager.Instance.Back(true);
        }

        /// <summary>
        /// キャンセルボタンが押下されたときに呼び出す
        /// </summary>
        /// <param name="controller"></param>
        /// <param name="payload"></param>
        void OnCancel_(PopupController controlloer, PopupModel.Payload payload)
        {
            this.uiSplashScene_.IsTransition = true;
            UISceneManager.Instance.Back(true);
        }
    }
}
