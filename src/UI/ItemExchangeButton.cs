/*
 * Shows a confirmation popup for an item exchange after recording a checkpoint; its OK and Cancel
 * handlers both just close it with Back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
	namespace Panels
	{
		namespace Market
		{
			/// <summary>
			/// 交換ボタン押下
			/// </summary>
			public class ItemExchangeButton : MonoBehaviour
			{
				/// <summary>
				/// ポップアップ表示
				/// </summary>
				public void Display ()
				{
					// チェックポイント記録
					UISceneManager.Instance.SetCheckpoint ();

					// ポップアップ表示
					string bodyText = "交換用アイテムを消費して、\n本当に交換しますか?";
					string buyCautionText = string.Empty;
					PopupModel data = new PopupModel (
						PopupModel.TitleLabel.PurchaseExChange,
						bodyText,
						buyCautionText,
						new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> () {
							{
								PopupModel.ComponentLabel.OkBt,
								(controller, payload) => { OnOk_(controller, payload); } 
							}, {
								PopupModel.ComponentLabel.CancelBt,
								(controller, payload) => { OnCancel_(controller, payload); }
							}
						}
					);
					// Opened as the PopupSelectItem scene, with the handlers above keyed by
					// component label.
					UISceneManager.Instance.Transition (UIScene.Id.PopupSelectItem, data, true);
				}

				private void OnOk_ (PopupController controller, PopupModel.Payload payload)
				{
					UISceneManager.Instance.Back (true);
				}

				private void OnCancel_ (PopupController controller, PopupModel.Payload payload)
				{
					UISceneManager.Instance.Back (true);
				}
			}
		}
	}
}
