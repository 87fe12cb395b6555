/*
 * Asks for a new self-introduction in an input popup and, on OK, writes the entered text into the
 * profile description found by a fixed scene path. Both buttons leave with Back(true) after the
 * checkpoint that Display sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using UI.Panels;
using UI.Panels.Common.Popup;


namespace UI.Panels.Profile
{
	/// <summary>
	/// 自己紹介文の変更ボタン
	/// </summary>
	public class SelfIntroductionChangeButton : MonoBehaviour
	{

		/// <summary>
		/// 表示
		/// </summary>
		public void Display()
		{
			//ポップアップに移動
			UISceneManager.Instance.SetCheckpoint();
			// The title is DEFAULT, the first text is empty and the question is the second text;
			// OK and Cancel go to the private handlers below.
			PopupModel popModel = new PopupModel(PopupModel.TitleLabel.DEFAULT,"",
				"自己紹介を変更しますか?",
				new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController,PopupModel.Payload>>(){
					{PopupModel.ComponentLabel.OkBt,(controller,payload)=>OnOk_(controller,payload)},
					{PopupModel.ComponentLabel.CancelBt,(controller,payload)=>OnCancel_(controller,payload)},
				});
			UISceneManager.Instance.Transition(UIScene.Id.PopupInputQuestion, popModel, true);
		}

		/// <summary>
		/// OKが押された
		/// <param name="controller">コントローラ</param>
		/// </summary>
		private void OnOk_(PopupController controller,PopupModel.Payload payload)
		{
			//テキスト変換
			controller.DisableInput();
			string comment = payload.userInput;

			// If the object or its Text component is missing, the input is thrown away, but the
			// popup still closes.
			GameObject obj = GameObject.Find("_GAMEUI/Canvas/Panel - Profile/Content/ProfileScroll/Viewport/Content/UpperPanel/TextDescription");
			if( obj )
			{
				Text txt = obj.GetComponent<Text>();
				if( txt )
				{
					txt.text = comment;
				}
			}
			UISceneManager.Instance.Back(true);
		}

		/// <summary>
		/// キャンセルが押された
		/// <param name="controller">コントローラ</param>
		/// </summary>
		private void OnCancel_(PopupController controller,PopupModel.Payload payload)
		{
			UISceneManager.Instance.Back(true);
		}

	}	// end class SelfIntroductionChangeButton
}	// end namespace UI.Panels.Profile
