/*
 * Drives the tutorial's menu screen for the card-fusion, party-formation and armor steps, using
 * the step value in TutorialBootManager to decide what to show. On each enable it turns on the
 * tutorial top and navigation bars and sets which navigation toggles are usable. It then activates
 * the guide popup that matches the current step. Popup OK handlers and menu buttons advance the
 * step and hide one popup to show the next. Because several steps are written here and read back
 * later, handlers are meant to run in order, e.g. onPatryFormationPopupOk must run before
 * GoToPartyFormationMain does anything.
 */
using Audio; 
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Tutorial
{
/// <summary>
/// Tutorial scene whose popups are plain GameObjects assigned in the inspector and toggled by step.
/// </summary>
public class TutorialPartyFormationScene : TutorialUIScene
{
		public RowsAnimator anim;
		/// <summary>
		/// Fusion guide popup for TS_CARD_FUSION_1_03; OnTapTutorialFusionPopupOk hides it and
		/// shows character_fusion_1_04.
		/// </summary>
		public GameObject character_fusion_1_03 = null;
		public GameObject character_fusion_1_04 = null;
		/// <summary>
		/// Armor guide popup, shown only in the TS_ADD_ARMOR_1_01 branch of OnEnable.
		/// </summary>
		public GameObject armor_make_1_01 = null;
		/// <summary>
		/// Party-formation popups: 1_01 is shown on enable in its step, and its OK handler swaps it
		/// for 1_02.
		/// </summary>
		public GameObject partyFormation_1_01;
		public GameObject partyFormation_1_02;

		void Start()
		{
			
		}

		/// <summary>
		/// The three step checks are independent ifs, but only one can match a given step; any
		/// other step only shows the bars and refreshes the top bar.
		/// </summary>
		void OnEnable()
		{
			GameObject _topbar = this.transform.parent.transform.Find ("Tutorial Top bar").gameObject;
			if (_topbar != null)
			{
				_topbar.SetActive(true);
			}

			GameObject _navubar = this.transform.parent.transform.Find ("Tutorial Navigation bar").gameObject;
			if (_navubar != null)
			{
				_navubar.SetActive(true);
			}

			// 強化合成
			if( TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_CARD_FUSION_1_03 )
			{


				// The bar is searched again by global name here rather than through the
				// parent-relative lookup above.
				var navuBar = GameObject.Find("Tutorial Navigation bar");
				var gameObj = navuBar.transform.FindChild("GameObject").gameObject;

				// In this branch and the party-formation branch, Button 2 is left in whatever
				// state it already had.
				gameObj.transform.FindChild("Button 1").gameObject.GetComponent<Toggle>().interactable = true;
				gameObj.transform.FindChild("Button 3").gameObject.GetComponent<Toggle>().interactable = true;
				gameObj.transform.FindChild("Button 4").gameObject.GetComponent<Toggle>().interactable = true;
				gameObj.transform.FindChild("Button 5").gameObject.GetComponent<Toggle>().interactable = true;
				gameObj.transform.FindChild("Button 6").gameObject.GetComponent<Toggle>().interactable = true;


				character_fusion_1_03.SetActive(true);
				partyFormation_1_01.SetActive(false);
			}

			// 編成
			if( TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_01 )
			{
				var navuBar = GameObject.Find("Tutorial Navigation bar");
				var gameObj = navuBar.transform.FindChild("GameObject").gameObject;

				gameObj.transform.FindChild("Button 1").gameObject.GetComponent<Toggle>().interactable = true;
				gameObj.transform.FindChild("Button 3").gameObject.GetComponent<Toggle>().interactable = true;
				gameObj.transform.FindChild("Button 4").gameObject.GetComponent<Toggle>().interactable = true;
				gameObj.transform.FindChild("Button 5").gameObject.GetComponent<Toggle>().interactable = true;
				gameObj.transform.FindChild("Button 6").gameObject.GetComponent<Toggle>().interactable = true;

				character_fusion_1_03.SetActive(false);
				character_fusion_1_04.SetActive(false);
				armor_make_1_01.SetActive(false);
				partyFormation_1_01.SetActive(true);
			}

			// 付与
			if( TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_ADD_ARMOR_1_01 )
			{


				var navuBar = GameObject.Find("Tutorial Navigation bar");
				var gameObj = navuBar.transform.FindChild("GameObject").gameObject;
				// Only Button 3 stays usable, so the player can only take the single path this
				// armor step expects.
				gameObj.transform.FindChild("Button 1").gameObject.GetComponent<Toggle>().interactable = false;
				gameObj.transform.FindChild("Button 2").gameObject.GetComponent<Toggle>().interactable = false;
				gameObj.transform.FindChild("Button 3").gameObject.GetComponent<Toggle>().interactable = true;
				gameObj.transform.FindChild("Button 4").gameObject.GetComponent<Toggle>().interactable = false;
				gameObj.transform.FindChild("Button 5").gameObject.GetComponent<Toggle>().interactable = false;
				gameObj.transform.FindChild("Button 6").gameObject.GetComponent<Toggle>().interactable = false;

				character_fusion_1_03.SetActive(false);
				character_fusion_1_04.SetActive(false);
				partyFormation_1_01.SetActive(false);
				armor_make_1_01.SetActive(true);
				// The step moves on at once, so enabling the scene again no longer matches this
				// branch and the armor popup is not re-shown.
				TutorialBootManager.Instance.SetTutorialStep( TutorialBootManager.TutorialStep.TS_ADD_ARMOR_1_02 );
			}


			// 上部のいろいろ
			UserStatusManager.Instance.TopBarView = _topbar.GetComponent<TopBarView>();
			UserStatusManager.Instance.TopBarView.Display(TutorialBootManager.Instance.us_data, TutorialBootManager.Instance.s_data);
		}

		/// <summary>
		/// Sound, then step to TS_CARD_FUSION_1_04, then swap the fusion popups.
		/// </summary>
		public void OnTapTutorialFusionPopupOk()
		{
			SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
			TutorialBootManager.Instance.SetTutorialStep( TutorialBootManager.TutorialStep.TS_CARD_FUSION_1_04 );
			character_fusion_1_03.SetActive(false);
			character_fusion_1_04.SetActive(true);
		}

		/// <summary>
		/// The exit animation must finish before the transition is signaled;
		/// onBeforeTransitionComplete is invoked from the animation's callback.
		/// </summary>
		public override void BeforeTransition()
		{
			anim.Exit(() =>
			{
				this.onBeforeTransitionComplete.Invoke();
			});
		}

		public void GoToPartyFormationMain()
		{
			// Ignored unless the party popup OK has already set TS_PARTY_FOMRMATION_1_02, so early
			// taps do nothing.
			if(TutorialBootManager.Instance.TutorialSteps != (int)TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_02)
			{
				return;
			}
			SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();
			TutorialBootManager.Instance.SetTutorialStep( TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_03 );
			TutorialUISceneManager.Instance.LocalTransition(Id.PartyFormationMain);
		}
		/// <summary>
		/// Has no step guard: every call sets TS_CARD_FUSION_1_05 and opens the fusion scene with a
		/// new, empty FusionModel.
		/// </summary>
		public void GoToFusion(){
			SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();
			TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_CARD_FUSION_1_05);
			var _navigate = new FusionModel();
			TutorialUISceneManager.Instance.LocalTransition(Id.Fusion,_navigate);

		}
		public void GoToPushLimits(){
		}

		public void GoToCardUpgrade(){
		}

		public void GoToCardOverview(){
			var val = new CardsGridModel ();
		}

		public void GoToPartySell(){
		}

		public void GoToAddArmor(){
		}

		/// <summary>
		/// Setting TS_PARTY_FOMRMATION_1_02 here is what unlocks GoToPartyFormationMain.
		/// </summary>
		public void onPatryFormationPopupOk()
		{
			SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
			TutorialBootManager.Instance.SetTutorialStep( TutorialBootManager.TutorialStep.TS_PARTY_FOMRMATION_1_02 );
			partyFormation_1_01.SetActive(false);
			partyFormation_1_02.SetActive(true);
		}
	}
}
