/*
 * Asks whether to resume a suspended mission, using up to two confirmation popups. Display sets a
 * checkpoint and shows the first popup. OK only closes it. Cancel closes it, resets the checkpoint
 * and shows a second popup warning that the AE spent on the mission is not restored. Either button
 * on the second popup only closes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UI.Panels.BattleResumeConfirm {
	public class BattleResumeConfirm : MonoBehaviour {
		public void Display()
		{
			UISceneManager.Instance.SetCheckpoint (); //引き戻し先指定

			string Message = "ミッションの中断データがあります。\nミッションを再開しますか?\n\nミッションを再開しない場合、中断データは削除されます。";
			string url = string.Empty;
			PopupModel.TitleLabel titleLabel = PopupModel.TitleLabel.CONFIRMATION;


			//Dictionaryを使ってデリゲートをPopupControllerに渡しているので、ボタン数が可変です。
			PopupModel model = new PopupModel( titleLabel, 
				Message, url, 
				new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> {
					{ PopupModel.ComponentLabel.OkBt, ( PopupController controller, PopupModel.Payload payload ) => { OnOk_(controller,payload ); } },
					{ PopupModel.ComponentLabel.CancelBt, ( PopupController controller, PopupModel.Payload payload ) => { OnCancel_(controller,payload ); } },

				}
			);

			UISceneManager.Instance.Transition( UIScene.Id.PopupMessageQuestion, model, true );
		}

		private void OnOk_( PopupController controlloer,PopupModel.Payload payload)
		{
			//*************************ダイアログを出したので、除去して戻る
			UISceneManager.Instance.Back(true);
		}
		
		/// <summary>
		/// Back runs before the checkpoint is cleared and set again, so the new checkpoint is taken
		/// after the first popup has closed.
		/// </summary>
		private void OnCancel_( PopupController controlloer,PopupModel.Payload payload)
		{
			//*************************ダイアログを出したので、除去して戻る
			UISceneManager.Instance.Back(true);  //中断データ破棄の時点で復帰資格を失う
			
			//チェックポイントを設定しないと、画面ロックしたままになる
			UISceneManager.Instance.ClearCheckpoint (); //一旦クリア
			UISceneManager.Instance.SetCheckpoint (); //引き戻し先指定
			
			string Message = "ミッションへ復帰しないでもよろしいでしょうか?\n※中断データを破棄した場合、\nミッション選択時に消費したＡＥは回復しません。";
			string url = string.Empty;
			PopupModel.TitleLabel titleLabel = PopupModel.TitleLabel.CONFIRMATION;
			
			
			//Dictionaryを使ってデリゲートをPopupControllerに渡しているので、ボタン数が可変です。
			PopupModel model = new PopupModel( titleLabel, 
			                                  Message, url, 
			                                  new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> {
				{ PopupModel.ComponentLabel.OkBt, ( PopupController controller1, PopupModel.Payload payload1 ) => { OnOk1_(controller1,payload1 ); } },
				{ PopupModel.ComponentLabel.CancelBt, ( PopupController controller1, PopupModel.Payload payload1 ) => { OnCancel1_(controller1,payload1 ); } },
				
			}
			);

			// The second popup routes its buttons to OnOk1_ and OnCancel1_ instead of the first
			// popup's handlers.
			UISceneManager.Instance.Transition( UIScene.Id.PopupMessageQuestion, model, true );
		}
		private void OnOk1_( PopupController controlloer,PopupModel.Payload payload)
		{
			//*************************ダイアログを出したので、除去して戻る
			UISceneManager.Instance.Back(true);  //中断データ破棄の時点で復帰資格を失う
		}
		
		private void OnCancel1_( PopupController controlloer,PopupModel.Payload payload)
		{
			//*************************ダイアログを出したので、除去して戻る
			UISceneManager.Instance.Back(true);  //中断データ破棄の時点で復帰資格を失う
		}

	}
}
