/*
 * Drives the tutorial gacha top page. Dispatch stores the gacha list, shows the page at index and,
 * depending on the tutorial step, turns on the matching tutorial overlay. Arrows and swipes move
 * index around the list and slide the view, while Update lets the current page's recommend timer
 * cycle the featured cards unless a slide is running. The single-draw button records a step and
 * requests a draw. CallBackGachaGet then either shows an error or maintenance popup, or marks the
 * result pending and starts the production scene. The pending mark makes the next Update on this
 * controller move on to the result scene with the same model.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

using Network;

using QuavoVio;
using AW_Common;
using AW_MasterManager;

using KN_JsonModel;

using CA = AW_CalculateAbility;
using GD = AW_GameDefine.GameDefine;

namespace Tutorial
{
	public class TutorialGachaTopController : Controller<GachaTopListModel>, IView<GachaTopListModel>
	{
		#region cs
		private GachaTopListModel temp_data;
		/// <summary>
		/// Page count set in Dispatch; it is the modulus for index wraparound and decides whether
		/// the arrows show.
		/// </summary>
		private int gacha_value = 0;
		public TutorialGachaTopView view;

		private enum RESULT_TYPE {
			RT_NONE = 0,			// 無し
			RT_ONE_SHOT,			// 単発引き
			RT_CONTINUANCE,			// 連続引き
		};
		/// <summary>
		/// Pending result set by CallBackGachaGet and consumed by Update; Update acts only on
		/// RT_ONE_SHOT.
		/// </summary>
		private RESULT_TYPE			result_type;
		private GachaResultListModel result_model;

		private GachaTopModel		currentGachaTopModel;
		/// <summary>
		/// Page of temp_data.items on display; starts at 0.
		/// </summary>
		private int index = 0;
		#endregion cs

		public GameObject tutorial_gasha_1_02;					// チュートリアルガシャ演出
		public GameObject tutorial_gasha_1_03;					// ガシャトップ顔アイコン(指)
		public GameObject tutorial_gasha_1_05;					// ガシャトップチュートリアル

		#region Unityly interface
		/// <summary>
		/// Tracks whether the object is enabled, so OnTapTutorialGasha_1_02 ignores taps while it
		/// is not.
		/// </summary>
		bool isEnable = false;
		/// <summary>
		/// Reactivates the tutorial top and navigation bars that share this object's parent.
		/// </summary>
		private void OnEnable() {
			// TopBarを有効にする
			GameObject top_bar = transform.parent.transform.Find("Tutorial Top bar").gameObject;
			if (top_bar != null) {
				top_bar.SetActive(true);
			}

			GameObject nav_bar = transform.parent.transform.Find("Tutorial Navigation bar").gameObject;
			if (nav_bar != null)
			{
				nav_bar.SetActive(true);
			}

			isEnable = true;
		}

		private void OnDisable() {
			isEnable = false;
		}

		void Update () {
			// When the recommend timer reports the change is due and no transition is running,
			// shows the next recommend card. If a page slide is in progress, the timer is reset
			// instead, postponing the change.
			if( currentGachaTopModel != null) {
				if( (currentGachaTopModel.UpdataRecommendDataTimer() == true ) && (currentGachaTopModel.isTransition == false))
				{
					if( !currentGachaTopModel.IsSlide() )
					{
						view.DisplayTransition( currentGachaTopModel );
					}
					else
					{
						currentGachaTopModel.ResetRecommendTimer();
					}
				}
			}

			// 結果表示の遷移
			if( this.result_type == RESULT_TYPE.RT_ONE_SHOT ){
				this.result_type = RESULT_TYPE.RT_NONE;
				Tutorial.TutorialUISceneManager.Instance.LocalTransition(Tutorial.TutorialUIScene.Id.GachaResult, result_model, true);
			} else if( this.result_type == RESULT_TYPE.RT_CONTINUANCE ){
			}
		}

		public override void Dispatch(GachaTopListModel data)
		{
			temp_data = data;
			// Page count from the list; Display and every arrow and swipe handler depend on it.
			gacha_value = temp_data.items.Count;
			
			Display( data );

			// チュートリアル用ガシャ演出Process
			if ( 	Tutorial.TutorialBootManager.Instance.TutorialSteps == 33 ){
				tutorial_gasha_1_02.SetActive(true);
				tutorial_gasha_1_03.SetActive(false);
			} else if (Tutorial.TutorialBootManager.Instance.TutorialSteps == 36) {
                tutorial_gasha_1_02.SetActive(false);
                tutorial_gasha_1_03.SetActive(false);
                tutorial_gasha_1_05.SetActive(true);
                GameObject nav_bar = transform.parent.transform.Find("Tutorial Navigation bar").gameObject;
				if (nav_bar != null)
				{
					nav_bar.SetActive(true);
				}

				GameObject tutorial_nav = GameObject.Find("Tutorial Navigation bar");
				GameObject tutorial_obj = tutorial_nav.transform.FindChild("GameObject").gameObject;
				
				GameObject nav_0 = tutorial_obj.transform.FindChild("Button 1").gameObject;
				GameObject nav_1 = tutorial_obj.transform.FindChild("Button 2").gameObject;
				GameObject nav_2 = tutorial_obj.transform.FindChild("Button 3").gameObject;
				GameObject nav_3 = tutorial_obj.transform.FindChild("Button 4").gameObject;
				GameObject nav_4 = tutorial_obj.transform.FindChild("Button 5").gameObject;
				GameObject nav_5 = tutorial_obj.transform.FindChild("Button 6").gameObject;

                // Only Button 1 stays interactable; the other five are locked.
                nav_0.GetComponent<UnityEngine.UI.Toggle>().interactable = true;
                nav_1.GetComponent<UnityEngine.UI.Toggle>().interactable = false;
                nav_2.GetComponent<UnityEngine.UI.Toggle>().interactable = false;
                nav_3.GetComponent<UnityEngine.UI.Toggle>().interactable = false;
                nav_4.GetComponent<UnityEngine.UI.Toggle>().interactable = false;
                nav_5.GetComponent<UnityEngine.UI.Toggle>().interactable = false;

                TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_TUTORIAL_END_1_01);
			}
		}
		#endregion Unityly interface

		


		#region Methods
		#region Show

		/// <summary>
		/// Shows the page at index: resets that page's recommend card data, draws it, and shows the
		/// arrows only when there are two or more pages.
		/// </summary>
		public void Display(GachaTopListModel data)
		{
			//1ページ目のデータ取得
			currentGachaTopModel = data.items[index];

			//演出用のカードデータを初期化
			currentGachaTopModel.ResetRecommendData();

			//View更新
			view.Display(currentGachaTopModel);
			view.SetArrowVisible((gacha_value >= 2));
		}
		#endregion Show

		#region Events
		/// <summary>
	   	///	おすすめキャラクターに指触れ
		/// </summary>
    	public void OnClickRecommendCharacter()
		{
			// Ignored while a transition runs. Otherwise it restarts the recommend timer, moves on
			// to the next recommend card, and plays the change.
			if( ( currentGachaTopModel != null ) && ( currentGachaTopModel.isTransition == false ) )
			{
				//次のカードに進めるタイマーを初期化
				currentGachaTopModel.ResetRecommendTimer();
				
				//演出用のカードを更新
				currentGachaTopModel.AdvanceRecommendData();
				
				//Viewを更新
				view.DisplayTransition(currentGachaTopModel);
			}
		}

		/// <summary>
		/// Switches currentGachaTopModel to the page at index without the recommend reset that
		/// Display does, then slides it in from the side given by isToRight.
		/// </summary>
		private void DisplaySlide_(GachaTopListModel data, bool isToRight )
		{
			//1ページ目のデータ取得
			currentGachaTopModel = data.items[index];
			
			//View更新　		
			view.GachaMainSlide(currentGachaTopModel, isToRight, null);
	
		}

		/// <summary>
		/// 右矢印を押下した場合の挙動
		/// </summary>
		public void OnClickRightArrow()
		{
			//スライド中の場合は抜け
			if( currentGachaTopModel.IsSlide() ){
				return;
			}
			//遷移中はForceレコメンドを遷移して、指示を出す
			if( currentGachaTopModel.isTransition ){
				// A running recommend transition is finished through the view before the page
				// changes.
				view.TransitionEnd();
			}

			//表示ページを更新
			index = ( index + 1 ) % gacha_value;
			DisplaySlide_( temp_data, true );
		}

		/// <summary>
		/// 左矢印を押下した場合の挙動
		/// </summary>
		public void OnClickLeftArrow()
		{
			//スライド中の場合は抜け
			if( currentGachaTopModel.IsSlide() ){
				return;
			}
			//遷移中はForceレコメンドを遷移して、指示を出す
			if( currentGachaTopModel.isTransition ){
				view.TransitionEnd();
			}

			//表示ページを更新
			index = ( index - 1 + gacha_value ) % gacha_value;
			DisplaySlide_( temp_data, false );
		}

		/// <summary>
		/// 右スワイプ時の挙動
		/// </summary>
		public void OnSwipeRight()
		{
			//スライド中の場合は抜け
			if( currentGachaTopModel.IsSlide() ){
				return;
			}
			//遷移中はForceレコメンドを遷移して、指示を出す
			if( currentGachaTopModel.isTransition ){
				view.TransitionEnd();
			}

			//表示ページを更新
			index = ( index + 1 ) % gacha_value;
			DisplaySlide_( temp_data, true );
		}

		/// <summary>
		/// 左スワイプ時の挙動
		/// </summary>
		public void OnSwipeLeft()
		{
			//スライド中の場合は抜け
			if( currentGachaTopModel.IsSlide() ){
				return;
			}
			//遷移中はForceレコメンドを遷移して、指示を出す
			if( currentGachaTopModel.isTransition ){
				view.TransitionEnd();
			}

			//表示ページを更新
			index = ( index - 1 + gacha_value ) % gacha_value;
			DisplaySlide_( temp_data, false );
		}

		/// <summary>
		///「もう一度引く」を押下
		/// </summary>
        public void OnClickOneShotButton()
        {
			// Records TS_GASHA_1_04, then requests a single draw on the current page; the request
			// coroutine runs on the scene manager and ends in CallBackGachaGet.
			Tutorial.TutorialBootManager.Instance.SetTutorialStep(Tutorial.TutorialBootManager.TutorialStep.TS_GASHA_1_04);

			result_model = new GachaResultListModel();
			result_model.gacha_model = temp_data.items[index];
			result_model.play_type = AW_API_PostCreate.PostCreate.GashPlayType.Single;
			Tutorial.TutorialUISceneManager.Instance.StartCoroutine( result_model.ApiRequest( CallBackGachaGet ) );
        }
		
		/// <summary>
		/// 「10回引く」を押下
		/// </summary>
		public void OnClickContinuanceButton()
		{
		}

		/// <summary>
		/// ガシャ結果Model初期化
		/// </summary>
		private void InitGachaResultData()
		{
		}
		#endregion Events

		#region Call back
		/// <summary>
		/// ガシャ結果がとれたのでガシャ結果へ遷移する
		/// </summary>
		public void CallBackGachaGet()
		{
			// err 99 gets the maintenance popup, whose close button goes to MainLoad with a
			// BattleLoadModel whose err is 1.
			if( result_model.err == 99 )	//メンテナンス
			{
				Tutorial.TutorialUISceneManager.Instance.LocalTransition( Tutorial.TutorialUIScene.Id.TUT_MaintenancePopup, 
					new MaintenancePopupModel( PopupModel.TitleLabel.MAINTENANCE, QuavoVio.APIManager.Instance.MaintenanceMsg,
						new Dictionary< PopupModel.ComponentLabel, System.Action< PopupController, PopupModel.Payload > > {
							{ PopupModel.ComponentLabel.CloseBt, (controller, payload) => {
								BattleLoadModel e = new BattleLoadModel();
								e.err = 1;
								Tutorial.TutorialUISceneManager.instance.LocalTransition(Tutorial.TutorialUIScene.Id.MainLoad, e, true);
							} }
						} ), true);
			}
			else if( result_model.err != 0 )		//エラー発生
			{
				// Any other non-zero err picks its CONNECT_ERROR_STRING entry by err and formats
				// it with err; OK also goes to MainLoad with err 1.
				Tutorial.TutorialUISceneManager.Instance.LocalTransition( Tutorial.TutorialUIScene.Id.TUT_POPUP_VIEW, 
					new PopupModel( PopupModel.TitleLabel.ERROR, string.Format(AW_GameDefine.GameDefine.CONNECT_ERROR_STRING[(uint)result_model.err], result_model.err), string.Empty,
						new Dictionary< PopupModel.ComponentLabel, System.Action< PopupController, PopupModel.Payload > > {
							{ PopupModel.ComponentLabel.OkBt, (controller, payload) => {
								BattleLoadModel e = new BattleLoadModel();
								e.err = 1;
								Tutorial.TutorialUISceneManager.instance.LocalTransition(Tutorial.TutorialUIScene.Id.MainLoad, e, true);
							} }
						} ), true );
			}
			else
			{
                // On success, sets the pending result type that Update consumes later, saves step
                // TS_GASHA_1_03 locally, and starts the production scene with the same
                // result_model.
                if ( result_model.play_type == AW_API_PostCreate.PostCreate.GashPlayType.Single )
                {
                    result_type = RESULT_TYPE.RT_ONE_SHOT;
                }
                else
                {
                    result_type = RESULT_TYPE.RT_CONTINUANCE;
                }

                TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_GASHA_1_03);
                TutorialBootManager.Instance.LocalSaveTutorialStep();

                TutorialUISceneManager.Instance.LocalTransition(Tutorial.TutorialUIScene.Id.GachaProduction, result_model, true);
			}

		}
		#endregion Call back

		#endregion Methods

        /// <summary>
        /// チュートリアル進捗保存
        /// </summary>
        public void OnTapTutorialGasha_1_02()
		{
			// Taps while the object is disabled are ignored.
			if (!isEnable) {
				return;
			}
			//SE 
			Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
			// Records TS_GASHA_1_03 and swaps the 1_02 intro overlay for the 1_03 pointer overlay.
			TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_GASHA_1_03);
			tutorial_gasha_1_02.SetActive(false);
			tutorial_gasha_1_03.SetActive(true);
        }


		 /// <summary>
		/// ガシャ支払いチェック
		/// </summary>
		private bool __paymentCheck( GachaTopModel data, AW_API_PostCreate.PostCreate.GashPlayType type ){
			//支払い種類確認
			int resource_spend__item_type_masters_id = data.gacha_master.resource_spend__item_type_masters_id;
			int value = 0;
			int event_point_masters_id = 0;
			// Same cost rule as the result controller: the first-time price when first_flag is 1
			// and that price is not negative, otherwise the regular single or continuity price.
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
			// Balance read for spend types 1, 2 and 3; any other type, 12 included, compares a
			// balance of 0 with the cost.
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
	}
}
