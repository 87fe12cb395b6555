/*
 * Drives the card details screen: Dispatch fills the status view, loads the portrait and big card
 * sprites through the asset bundle manager, and sets the lock buttons from the card's lock_flag,
 * while DispathMaster shows master data only, with every action button hidden. The buttons start
 * lock coroutines on the model, play a randomly chosen character voice, or run a zoom that grows
 * the card image while pushing the top and navigation bars apart. The busy flag blocks button
 * handlers only while a zoom or shrink runs. The full flag marks the zoomed state, so any click
 * seen in Update shrinks the card back to the bar positions captured in Dispatch.
 */
using AssetBundles;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public class CharacterDetailsController : Controller<CharacterDetailsModel>{

	/// <summary>
	/// Receives card data in Dispatch and only the master id in DispathMaster.
	/// </summary>
	public CharacterDetailsStatusView info;

	public Image CharacterImage;
	public Button Sound;
	public Button Detail;
	public Button Lock;
	public Button UnLock;
	public Image CardImage;
	public Button Back;

	private CharacterDetailsModel model;

	/// <summary>
	/// startSize is the collapsed card scale and maxSize the zoomed one; subSize and barMove are
	/// the per-frame steps at 120 fps. At that rate the scale goes from 0.05 to 1 in about 19
	/// frames, while each bar moves 1.5 units per frame.
	/// </summary>
	private float startSize = 0.05f;
	private float maxSize   = 1f;
	private float subSize   = 0.05f;
	private float barMove   = 1.5f;
	/// <summary>
	/// Set only by ExpansionImage and ReductionImage, so lock requests do not set it.
	/// </summary>
	private bool busy;
	private bool full;

	/// <summary>
	/// Found by object name on each Dispatch; the base Y values let ReductionImage snap the bars
	/// back exactly instead of relying on the stepped moves to cancel out.
	/// </summary>
	private GameObject Top;
	private GameObject Buttom;
	private float TopBasePosition;
	private float ButtomBasePosition;


	// ----- Special Voice ----- //
	private AssetBundles.ChildrenAssetLoader voiceLoader = new AssetBundles.ChildrenAssetLoader();

	/// <summary>
	/// Tap voices are numbered 1..CAR_TAP_VOICE_MAX and get voices follow them, so with 3 and 1
	/// OnSound draws from 1 to 4.
	/// </summary>
	[SerializeField]
	private int CAR_TAP_VOICE_MAX = 3;

	[SerializeField]
	private int CAR_GET_VOICE_MAX = 1;
	// ------------------------- //


	public override void Dispatch(CharacterDetailsModel data){

		// Releases the previous model's card detail before the new model replaces it.
		if (model != null) {
			model.ClearData ();
		}

		model = data;

		info.Display (data.user_card, data.user_card_id);

		Display (data.user_card.UserCards [data.user_card_id].card_masters_id);

		// Must run after Display, which turns both Lock and UnLock on for the viewer's own cards;
		// this leaves exactly one visible, with Lock shown when lock_flag is nonzero.
		if (model.user_target_id == -1) {
			if (data.user_card.UserCards [data.user_card_id].lock_flag == 0) {
				Lock.gameObject.SetActive (false);
				UnLock.gameObject.SetActive (true);
			} else {
				Lock.gameObject.SetActive (true);
				UnLock.gameObject.SetActive (false);
			}
		}

		full = false;
		busy = false;

		// If a bar is not found, its base position keeps the value from the last Dispatch.
		Top = GameObject.Find("Top bar");
		Buttom = GameObject.Find("Navigation bar");

		if (Top != null) TopBasePosition = Top.transform.position.y;
		if (Buttom != null) ButtomBasePosition = Buttom.transform.position.y;

		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton ();
	}

	//	Card character image & card image.
	public void Display(int id){


		//	Portrait Image.
		CharacterImage.color = Color.clear;
		// The portrait stays transparent until the load callback sets it to white. When
		// LoadingDataResources is true the sprite is a child of the Mypage bundle; otherwise the
		// portrait path is used as both parent and child name.
		ChildrenAssetLoader _loader = new ChildrenAssetLoader();
		if( AssetBundles.AssetBundleManager.LoadingDataResources ){
			_loader.parentName = Utility.GetBundleName( Utility.BundleList.Mypage );
			_loader.childrenName = CardPaths.BigPortrait(id);
		} else {
			_loader.parentName = CardPaths.BigPortrait(id);
			_loader.childrenName = CardPaths.BigPortrait(id);
		}
		_loader.LoadCompCallbackSprite = (Sprite asset) => {
			CharacterImage.color = Color.white;
			CharacterImage.sprite = asset;
		};
		AssetBundles.AssetBundleManager.Instance.LoadAssetStorage( _loader );


		//	Card Image.
		ChildrenAssetLoader bigCardLoader = new ChildrenAssetLoader();
		bigCardLoader.parentName = Utility.GetBigCardsBundlePath( id );
		bigCardLoader.childrenName = CardPaths.BigCard(id);
		// The card sprite is loaded hidden and at startSize, so OnDetail always zooms from the
		// small scale.
		bigCardLoader.LoadCompCallbackSprite = (Sprite asset) => {
			if( asset ) {
				CardImage.sprite = asset;
				CardImage.gameObject.SetActive(false);
				CardImage.transform.localScale = new Vector3( startSize, startSize, 1f );
			}
		};
		AssetBundles.AssetBundleManager.Instance.LoadAssetStorage( bigCardLoader );
				
		
		// A nonzero target id means another user's card is shown, so sound, detail and lock
		// actions are all hidden; Dispatch then leaves the lock pair alone.
		if( model.user_target_id != -1 ) {
			Sound.gameObject.SetActive (false);
			Detail.gameObject.SetActive (false);
			Lock.gameObject.SetActive (false);
			UnLock.gameObject.SetActive (false);
		} else {
			Sound.gameObject.SetActive (true);
			Detail.gameObject.SetActive (true);
			Lock.gameObject.SetActive (true);
			UnLock.gameObject.SetActive (true);
		}
	}
	
	/// <summary>
	/// Shows only master data. It does not touch model, Top or Buttom, and the hidden buttons keep
	/// the handlers that need those unreachable.
	/// </summary>
	public void DispathMaster(int MastersId){
		Sound.gameObject.SetActive (false);
		Detail.gameObject.SetActive (false);
		Lock.gameObject.SetActive (false);
		UnLock.gameObject.SetActive (false);

		full = false;
		busy = false;

		info.DisplayMaster (MastersId);

		// Only the card_masters_id of the looked-up master is used here, for the portrait path.
		AW_MasterManager.CardMaster card_master = AW_MasterManager.MasterManager.Instanse.CardMaster [MastersId];

		CharacterImage.color = Color.clear;
		ChildrenAssetLoader _loader = new ChildrenAssetLoader();
		if( AssetBundles.AssetBundleManager.LoadingDataResources ){
			_loader.parentName = Utility.GetBundleName( Utility.BundleList.Mypage );
			_loader.childrenName = CardPaths.BigPortrait(card_master.card_masters_id);
		} else {
			_loader.parentName = CardPaths.BigPortrait(card_master.card_masters_id);
			_loader.childrenName = CardPaths.BigPortrait(card_master.card_masters_id);
		}
		_loader.LoadCompCallbackSprite = (Sprite asset) => {
			CharacterImage.color = Color.white;
			CharacterImage.sprite = asset;
		};
		AssetBundles.AssetBundleManager.Instance.LoadAssetStorage( _loader );
	}

	public void OnDisable(){
		// Sprite references are cleared first so UnloadUnusedAssets can treat those textures as
		// unused.
		CardImage.sprite = null;
		CharacterImage.sprite = null;
		Resources.UnloadUnusedAssets ();
		Audio.SimpleAudioPlayer.Instance.StopDefaultVOICE ();
	}
	
	public void Update(){
		// Only while zoomed; DelDetail clears full at once, so a second click cannot start another
		// shrink.
		if (full && Input.GetMouseButtonDown (0)) {
			DelDetail();
		}
	}
	
	/// <summary>
	/// The Lock button is the one shown for locked cards. Pressing it sends the Off request, and on
	/// success OnLockComplete swaps in the UnLock button.
	/// </summary>
	public void OnLock(){
		if( busy ) return;
		StartCoroutine( model.Lock( false, OnLockComplete ) );
	}
	
	/// <summary>
	/// Sends the On request; on success OnUnLockComplete shows Lock again.
	/// </summary>
	public void OnUnLock(){
		if( busy ) return;
		StartCoroutine( model.Lock( true, OnUnLockComplete ) );
	}

	public void OnSound(){
		if( busy ) return;
		
		// Cuts off any voice that is still playing before a new one is loaded.
		Audio.SimpleAudioPlayer.Instance.StopDefaultVOICE ();
		AW_DataClasses.UserCardDetail.masterCard masterCard = model.user_card.MasterCards [model.user_card.UserCards [model.user_card_id].card_masters_id];
		// The folder is chosen by rarity: 8 uses the card_group folder with a _1 suffix, 5 and up
		// use the card_group folder, and the rest use the character folder under the common voice
		// path. The bundle path prefix is added only when LoadingDataResources is true.
		if( masterCard.rarity == 8 ){	// UNIQUE
			string _directoryName = string.Format("UNI_SYS_VOICE_ID_{0}_1", masterCard.card_group );
			voiceLoader.parentName = AssetBundleManager.LoadingDataResources == true ? Utility.GetBundlePath( Utility.PathList.UNIQUE_CHARACTER_VOICE ) + _directoryName : _directoryName;
			
			//	ボイスがランダムで選ばれる。
			int _voiceMaxCount = CAR_TAP_VOICE_MAX + CAR_GET_VOICE_MAX;		// キャラクターのボイス最大数。
			// The int overload of Random.Range excludes its max, so the +1 makes the last voice
			// number reachable.
			int _voiceType = UnityEngine.Random.Range( 1, _voiceMaxCount + 1 );
			string _filename = GetVoiceDirectory ( _voiceType, AssetBundleManager.LoadingDataResources );
			voiceLoader.childrenName = _filename;
			voiceLoader.LoadCompCallbackAudio = (AudioClip asset) => {
				Audio.SimpleAudioPlayer.Instance.PlayVoiceOneShot (asset);
			};
			AssetBundleManager.Instance.LoadAssetStorage( voiceLoader );
		} else if( masterCard.rarity >= 5 ){	// LIMITED
			string _directoryName = string.Format("UNI_SYS_VOICE_ID_{0}", masterCard.card_group );
			voiceLoader.parentName = AssetBundleManager.LoadingDataResources == true ? Utility.GetBundlePath( Utility.PathList.UNIQUE_CHARACTER_VOICE ) + _directoryName : _directoryName;
			
			//	ボイスがランダムで選ばれる。
			int _voiceMaxCount = CAR_TAP_VOICE_MAX + CAR_GET_VOICE_MAX;		// キャラクターのボイス最大数。
			int _voiceType = UnityEngine.Random.Range( 1, _voiceMaxCount + 1 );
			string _filename = GetVoiceDirectory ( _voiceType, AssetBundleManager.LoadingDataResources );
			voiceLoader.childrenName = _filename;
			voiceLoader.LoadCompCallbackAudio = (AudioClip asset) => {
				Audio.SimpleAudioPlayer.Instance.PlayVoiceOneShot (asset);
			};
			AssetBundleManager.Instance.LoadAssetStorage( voiceLoader );
		} else {										// COMMON
			string _directoryName = string.Format("COM_SYS_VOICE_CHA_{0}", masterCard.character );
			voiceLoader.parentName = AssetBundleManager.LoadingDataResources == true ? Utility.GetBundlePath( Utility.PathList.COMMON_CHARACTER_VOICE ) + _directoryName : _directoryName;
			
			//	ボイスがランダムで選ばれる。
			int _voiceMaxCount = CAR_TAP_VOICE_MAX + CAR_GET_VOICE_MAX;		// キャラクターのボイス最大数。
			int _voiceType = UnityEngine.Random.Range( 1, _voiceMaxCount + 1 );
			string _filename = GetVoiceDirectory ( _voiceType, AssetBundleManager.LoadingDataResources );
			voiceLoader.childrenName = _filename;
			voiceLoader.LoadCompCallbackAudio = (AudioClip asset) => {
				Audio.SimpleAudioPlayer.Instance.PlayVoiceOneShot (asset);
			};
			AssetBundleManager.Instance.LoadAssetStorage( voiceLoader );
		}
	}

	/// <summary>
	/// キャラクターの情報再生フォルダ名取得
	/// </summary>
	/// <returns>The voice directory.</returns>
	/// <param name="value">Value.</param>
	/// <param name="resourceLoad">If set to <c>true</c> resource load.</param>
	private string GetVoiceDirectory( int value, bool resourceLoad = true )
	{
		// Both XXX markers are replaced by the type. For example, 2 gives "TAP/CAR_TAP_2" and 4
		// gives "GET/CAR_GET_1" when CAR_TAP_VOICE_MAX is 3; without resourceLoad the result is
		// just "CAR_GET_1".
		string _result = "XXX/CAR_XXX_";
		if (!resourceLoad)
		{
			_result = "CAR_XXX_";
		}
		
		string _type = string.Empty;
		int _count = 1;
		if ( value <= CAR_TAP_VOICE_MAX )
		{
			_type = "TAP";
			_count = value;
		}
		else
		{
			_type = "GET";
			_count = value - CAR_TAP_VOICE_MAX;
		}
		
		_result = _result.Replace("XXX", _type);
		_result = string.Format(_result + "{0}", _count);
		
		return _result;
	}

	public void OnDetail(){
		if( busy ) return;

		// These stay disabled until ReductionImage finishes and enables them again.
		Detail.interactable = false;
		Back.interactable   = false;
		StartCoroutine (ExpansionImage());
	}

	public void DelDetail(){
		if( busy ) return;
		
		full = false;
		StartCoroutine (ReductionImage());
	}

	public void OnLockComplete(){

		// The checks are ordered: an update popup first, then a takeover ID that differs from the
		// API manager's, then the request's error code. Code 0 swaps the buttons, 99 goes to
		// maintenance, and any other code shows an error, so the buttons change only on success.
		if( AW_MasterManager.MasterManager.Instanse.needUpdate  && AW_MasterManager.MasterManager.Instanse.isUpdatePopup){
			GameUtils.showUpdate();
		}
		else if (UserLoginManager.Instance.TakeoverID != string.Empty &&
		         UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str) {
			GameUtils.TakeOverUpdate ();
		} else if( model.getErr() == 0 ){
			Lock.gameObject.SetActive (false);
			UnLock.gameObject.SetActive (true);
		} else if (model.getErr () == 99) {
			GameUtils.Maintenance ();
		} else {
			GameUtils.Error( model.getErr() );
		}
	}
	public void OnUnLockComplete(){
		// Same order of checks as OnLockComplete; on success it shows Lock and hides UnLock.
		if( AW_MasterManager.MasterManager.Instanse.needUpdate  && AW_MasterManager.MasterManager.Instanse.isUpdatePopup){
			GameUtils.showUpdate();
		}
		else if (UserLoginManager.Instance.TakeoverID != string.Empty &&
		         UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str) {
			GameUtils.TakeOverUpdate ();
		} else if( model.getErr() == 0 ){
			Lock.gameObject.SetActive (true);
			UnLock.gameObject.SetActive (false);
		} else if (model.getErr () == 99) {
			GameUtils.Maintenance ();
		} else {
			GameUtils.Error( model.getErr() );
		}
	}

	/// <summary>
	/// Steps are scaled by deltaTime*120, so at 60 fps each frame moves twice as far. The size
	/// check comes before each step, which clamps the final scale to maxSize, while the bars stay
	/// where the last step left them.
	/// </summary>
	public IEnumerator ExpansionImage(){
		busy = true;
		Vector3 now = CardImage.transform.localScale;
		Vector3 now_top = Top.transform.position;
		Vector3 now_bottom = Buttom.transform.position;
		CardImage.gameObject.SetActive (true);

		while (true) {
			if( now.x >= maxSize ){
				now = new Vector3( maxSize, maxSize, 1 );
				break;
			}

			var deltaTime = Time.deltaTime * 120f;

			now.x += subSize * deltaTime;
			now.y += subSize * deltaTime;

			now_top.y += barMove * deltaTime;
			now_bottom.y -= barMove * deltaTime;

			CardImage.transform.localScale = now;
			Top.transform.position = now_top;
			Buttom.transform.position = now_bottom;
			yield return null;
		}
		CardImage.transform.localScale = now;
		Top.transform.position = now_top;
		Buttom.transform.position = now_bottom;
		// full is set only after the zoom completes, so Update ignores clicks during the
		// animation.
		full = true;
		busy = false;
	}

	/// <summary>
	/// Mirrors ExpansionImage. When the scale reaches startSize, the bars snap to the base
	/// positions from Dispatch, since the stepped moves need not add up to the same distance as the
	/// growth.
	/// </summary>
	public IEnumerator ReductionImage(){
		busy = true;
		Vector3 now = CardImage.transform.localScale;
		Vector3 now_top = Top.transform.position;
		Vector3 now_bottom = Buttom.transform.position;

		while (true) {
			if( now.x <= startSize ){
				now = new Vector3( startSize, startSize, 1 );
				now_top.y = TopBasePosition;
				now_bottom.y = ButtomBasePosition;

				break;
			}

			var deltaTime = Time.deltaTime * 120f;

			now.x -= subSize * deltaTime;
			now.y -= subSize * deltaTime;

			now_top.y -= barMove * deltaTime;
			now_bottom.y += barMove * deltaTime;

			CardImage.transform.localScale = now;
			Top.transform.position = now_top;
			Buttom.transform.position = now_bottom;
			yield return null;
		}
		CardImage.transform.localScale = now;
		Top.transform.position = now_top;
		Buttom.transform.position = now_bottom;
		busy = false;
		// Hides the card again and gives back the Detail and Back buttons that OnDetail disabled.
		CardImage.gameObject.SetActive (false);

		Detail.interactable = true;
		Back.interactable   = true;
	}
}
