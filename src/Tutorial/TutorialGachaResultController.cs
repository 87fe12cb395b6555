/*
 * Shows the tutorial gacha result and handles its buttons. Dispatch keeps the GachaResultListModel
 * in temp_data, has the view show each drawn item, and redraws the top bar from the tutorial's
 * user and stone data. Drawing again first checks whether the player can pay for a single draw. If
 * so, an API request runs and CallBackGachaGet replays the production with temp_data; if not, the
 * scene goes back and ClosePopup shows an error popup once that transition ends. OnTapOk records
 * the next tutorial step and returns to the gacha top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

using Network;

using QuavoVio;
using AW_Common;
using AW_MasterManager;

using KN_JsonModel;

using CA = AW_CalculateAbility;
using GD = AW_GameDefine.GameDefine;

namespace Tutorial
{
	public class TutorialGachaResultController : Controller<GachaResultListModel>, IView<GachaResultListModel>
	{
		#region cs
		public GachaResultView view;
		/// <summary>
		/// Model from the last Dispatch; OnClickOnceAgain reads its gacha_model for the cost check
		/// and reuses the model for the request and the next production.
		/// </summary>
		private GachaResultListModel temp_data;
		#endregion cs

		#region Methods
		#region Dispatch
		public override void Dispatch(GachaResultListModel data)
		{
			temp_data = data;
			Display( data );
			
            //スタミナ等
            UserStatusManager.Instance.TopBarView.Display( Tutorial.TutorialBootManager.Instance.us_data, Tutorial.TutorialBootManager.Instance.s_data );
		}
		#endregion Dispatch

		#region View
		public void Display(GachaResultListModel data)
		{
			foreach( var d in data.items )
			{
				view.Display( d );
			}
        }
		#endregion View

		#region Events
		/// <summary>
		/// もう一度引くボタンを押下した時の呼び出し
		/// </summary>
		public void OnClickOnceAgain()
		{
			//ガシャ支払いチェック
			if( __paymentCheck( temp_data.gacha_model, AW_API_PostCreate.PostCreate.GashPlayType.Single ) )
			{
	            // The connection indicator stays up until CallBackGachaGet calls EndConnect.
	            UISceneManager.Instance.StartConnect(0.5f);

				//再度ガシャ引く前にチュートリアルデータの取得
				UISceneManager.Instance.StartCoroutine(temp_data.ApiRequest(CallBackGachaGet));
			}
			else
			{
				//支払えなかった場合は警告を表示
				UISceneManager.Instance.OnTransitionEnd.AddListener(ClosePopup);
				// The listener is added before Back, so the error popup opens only after the back
				// transition has finished.
				UISceneManager.Instance.Back( useTween : true );
			}
		}
		private void ClosePopup( UIScene s ){
			// Removes itself before anything else, so the popup is raised for only the first
			// transition end.
			UISceneManager.Instance.OnTransitionEnd.RemoveListener(ClosePopup);
			UISceneManager.Instance.LocalTransition( UIScene.Id.PopupMessageClose, new PopupModel( PopupModel.TitleLabel.ERROR, "必要数に達していません", " ",
				new Dictionary< PopupModel.ComponentLabel, System.Action< PopupController, PopupModel.Payload > > {
					{ PopupModel.ComponentLabel.CloseBt, (controller, payload) => {
						UISceneManager.Instance.Back( useTween : true );
					} }
				} ), true, string.Empty );
		}

		/// <summary>
		/// チュートリアルデータを取得してガシャ結果に遷移
		/// </summary>
		public void CallBackGachaGet()
		{
			UISceneManager.Instance.EndConnect();
			//取得データを遷移先へ渡す
			UISceneManager.Instance.LocalTransition( UIScene.Id.GachaProduction, temp_data, true, string.Empty );
		}

		/// <summary>
		/// ガシャ支払いチェック
		/// </summary>
		private bool __paymentCheck( GachaTopModel data, AW_API_PostCreate.PostCreate.GashPlayType type ){
			//支払い種類確認
			int resource_spend__item_type_masters_id = data.gacha_master.resource_spend__item_type_masters_id;
			int value = 0;
			int event_point_masters_id = 0;
			// Cost: when first_flag is 1 the first-time price is used, but a negative first-time
			// price falls back to the regular one, since value starts at -1. Example: single draw,
			// first_flag 1, first_time_spend_value 0 gives a cost of 0; first_time_spend_value -1
			// gives spend_value.
			if( type == AW_API_PostCreate.PostCreate.GashPlayType.Single ){	//単発の支払い算出
				value = -1;
				event_point_masters_id = 0;
				//初回フラグ確認
				if( data.first_flag == 1 ){
					value = data.gacha_master.first_time_spend_value;
				}
				if( value < 0 ){
					value = data.gacha_master.spend_value;
				}
			}else{								//複数回の支払い算出
				value = -1;
				event_point_masters_id = 0;
				//初回フラグ確認
				if( data.first_flag == 1 ){
					value = data.gacha_master.first_time_continuity_spend_value;
				}
				if( value < 0 ){
					value = data.gacha_master.continuity_spend_value;
				}
			}

			if( resource_spend__item_type_masters_id == 12 )
			{
				event_point_masters_id = data.gacha_master.event_point_masters_id;
			}

			int checkValue = 0;
			// Balance by spend item type: 1 is money, 2 is free plus paid stones, 3 is gacha
			// points. Type 12 and any other type leave the balance at 0, so they pass only when
			// the cost is 0 or less. Example: a cost of 300 stones with 200 free and 150 paid
			// gives 350, so the draw is allowed.
			switch( resource_spend__item_type_masters_id ){
			case 1:
				checkValue = UserStatusManager.Instance.UserStatusModel.Money;
				break;
			case 2:
				checkValue = UserStatusManager.Instance.UserStoneModel.freeStone + UserStatusManager.Instance.UserStoneModel.paidStone;
				break;
			case 3:
				checkValue = UserStatusManager.Instance.UserStatusModel.gacha_point;
				break;
			case 12:
				break;
			}

			if( checkValue >= value ){
				return true;
			}
			return false;
		}

		#endregion Events
		#endregion Methods

        /// <summary>
        /// チュートリアル進捗保存
        /// </summary>
        public void OnTapOk()
        {
            //SE 
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();

			// Records TS_GASHA_1_05 before returning to the tutorial gacha top.
			Tutorial.TutorialBootManager.Instance.SetTutorialStep(Tutorial.TutorialBootManager.TutorialStep.TS_GASHA_1_05 );
			Tutorial.TutorialUISceneManager.instance.LocalTransition( Tutorial.TutorialUIScene.Id.Gacha, null, true );
        }
	}
}
