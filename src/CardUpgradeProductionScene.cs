/*
 * Plays the card limit-break production. Load hides the main camera, destroys any leftover
 * AwakeningScene object, clones the AwakeningInterface prefab, requests the before and after
 * big-card textures and the character's upgrade voice, switches the BGM and starts playback. While
 * it runs, a touch start is forwarded to UsePush, and the interface reports back through
 * AudioCallback for sounds and through EndCallback when it finishes. EndCallback restores the
 * camera and the MYPAGE BGM, hides the interface, destroys it a frame later and returns to the
 * CardUpgrade screen. Looping sounds are kept in playSe so that a later Stop for the same
 * AudioParam can find them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using Awakening;
using Audio;

public class CardUpgradeProductionScene : UIScene {
	/// --------------------------
	/// <remarks>Modelデータをコントローラに渡す。</remarks>
	private CardUpgradeProductionModel temp_model;

	/// ------------------------------------------------------------
	/// <remarks>前後画面を参照してカメラ制御を切り替える。</remarks>
	private GameObject camera;

	/// ------------------------------------------------------------
	/// <remarks>起動演出画面のインターフェイス。</remarks>
	public AwakeningInterface card_upgrade_scene;
	
	/// ------------------------------------------------------------
	/// <remarks>起動時に生成する演出画面の生成。</remarks>
	private AwakeningInterface card_upgrade_interface;

	/// ------------------------------------------------------------
	/// <remarks>Bgm Audio-Data。</remarks>
	[Header("AudioData")]
	public AudioClip bgm;
	
	/// ------------------------------------------------------------
	/// <remarks>Voice Audio-Data。</remarks>
	private AudioClip voice_data;

	/// <summary>
	/// Inspector-editable pairing of an AudioParam with the clip AudioCallback plays for it; when
	/// several entries share a param, the first one is used.
	/// </summary>
	[Serializable]
	public class SeData
	{
		public AwakeningInterface.AudioParam audioParam;
		public AudioClip clip;
	}
	
	/// <summary>
	/// Records a looping source started for an AudioParam, so a Stop request for that param can
	/// stop it and drop the record.
	/// </summary>
	public class PlaySe
	{
		[HideInInspector] public AwakeningInterface.AudioParam audioParam;
		[HideInInspector] public SimpleAudioSource loopAudioSource;
	}
	
	/// ------------------------------------------------------------
	/// <remarks>Se Audio-Data。</remarks>
	public List<SeData> seDataList = new List<SeData>();
	/// ------------------------------------------------------------
	/// <remarks>Loop Se Audio-Data。</remarks>
	private List<PlaySe> playSe = new List<PlaySe>();
	
	private void OnEnable(){
		GameObject topFilter = GameObject.Find ("TopFilter");
		topFilter.GetComponent<Image>().enabled = true;
	}
	
	/// <summary>
	/// Stops any voice still playing, releases the loaded voice clip and hides the TopFilter image
	/// that OnEnable turned on.
	/// </summary>
	private void OnDisable(){
		SimpleAudioPlayer.Instance.StopDefaultVOICE();
		voice_data = null;
		
		GameObject topFilter = GameObject.Find ("TopFilter");
		topFilter.GetComponent<Image>().enabled = false;
	}
	

	/// ------------------------------------------------------------
	/// <remarks>各種素材の生成。</remarks>
	public override void Load(IModel data) {
		/// --------------------------
		/// <remarks>各種データをサーバーリクエスト経由でセットする。</remarks>
		this.temp_model = (CardUpgradeProductionModel)data;


		/// --------------------------
		/// <remarks>遷移前の後処理。</remarks>
		GameObject[] objs = GameObject.FindGameObjectsWithTag( "MainCamera" );
		// Among objects tagged MainCamera, only the one named Camera is kept; it stays inactive
		// for the whole production until EndCallback reactivates it.
		foreach ( GameObject obj in objs ) {
			if ( obj.name == "Camera" ) {
				camera = obj;
				break;
			}
		}
		camera.SetActive ( false );


		/// --------------------------
		/// <remarks>遷移前の後処理。</remarks>
		GameObject destroyObj = GameObject.Find("AwakeningScene");
		if ( destroyObj != null )
			Destroy( destroyObj );


		/// --------------------------
		/// <remarks>素材演出画面生成＆各種データセット＆Sceneコールバック登録。</remarks>
		card_upgrade_interface = Utils.Clone( card_upgrade_scene );
		/// --------------------------
		/// <remarks>Se素材生成。</remarks>
		foreach ( SeData se in seDataList ) {
			// Adds AudioSource components until the object has at least one per SeData entry.
			// Example: 3 entries and 1 existing source give 2 then 3 sources, and the third pass
			// adds nothing.
			if ( base.gameObject.GetComponents<AudioSource> ().Length < seDataList.Count )
				base.gameObject.AddComponent<AudioSource> ();
		}

		// Both callbacks are registered before Play starts the production, so the first sound
		// request and the end notice already have a receiver.
		card_upgrade_interface.SetSceneCallback( new AwakeningInterface.SceneCallback(this.EndCallback ) );
		card_upgrade_interface.SetAudioCallback( new AwakeningInterface.AudioCallback( this.AudioCallback ) );

		
		/// --------------------------
		/// <remarks>素材用のカードの画像を取得。</remarks>
		Texture2D beforCard = null;
		// The loader callbacks assign these locals, and Play reads them right after the requests.
		// The textures only reach Play if LoadAssetStorage runs the callbacks before it returns.
		Texture2D afterCard = null;

		AssetBundles.ChildrenAssetLoader cb = new AssetBundles.ChildrenAssetLoader();
		cb.parentName = AssetBundles.Utility.GetBigCardsBundlePath( temp_model.before_card_id );
		cb.childrenName = CardPaths.BigCard( temp_model.before_card_id );
		cb.LoadCompCallbackAsset =
			(asset) => { beforCard = asset as Texture2D; };
		AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(cb);

		AssetBundles.ChildrenAssetLoader ca = new AssetBundles.ChildrenAssetLoader();
		ca.parentName = AssetBundles.Utility.GetBigCardsBundlePath( temp_model.after_card_id );
		ca.childrenName = CardPaths.BigCard( temp_model.after_card_id );
		ca.LoadCompCallbackAsset =
			(asset) => { afterCard = asset as Texture2D; };
		AssetBundles.AssetBundleManager.Instance.LoadAssetStorage( ca );


		/// --------------------------
		/// <remarks>Bgm再生。</remarks>
		SystemBgmAudioHandler.Instance.StopBgm ();
		SimpleAudioPlayer.Instance.PlayBgm ( bgm );
		

		/// --------------------------
		/// <remarks>Voice再生。</remarks>
		Dictionary<Int32, AW_MasterManager.CardMaster> CardMaster = AW_MasterManager.MasterManager.Instanse.CardMaster;
		AssetBundles.ChildrenAssetLoader cb0 = new AssetBundles.ChildrenAssetLoader();
		// The voice bundle name is built from the character field of the before card's CardMaster
		// entry; a before_card_id missing from that dictionary throws KeyNotFoundException.
		string _paerntName = string.Format ( "COM_SYS_VOICE_CHA_{0}", CardMaster[temp_model.before_card_id].character );
		// When LoadingDataResources is true, the bundle name gets the common character voice path
		// as a prefix, and the child name gets the CARDUPGRADE/ folder.
		cb0.parentName = AssetBundles.AssetBundleManager.LoadingDataResources ? (AssetBundles.Utility.GetBundlePath(AssetBundles.Utility.PathList.COMMON_CHARACTER_VOICE) + _paerntName) : _paerntName;
		cb0.childrenName = AssetBundles.AssetBundleManager.LoadingDataResources ? "CARDUPGRADE/CAR_CARDUPGRADE_1" : "CAR_CARDUPGRADE_1";
		cb0.LoadCompCallbackAudio =
			(asset) => { voice_data = asset; };
		AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(cb0);

		
		/// --------------------------
		/// <remarks>初期化と再生指示。</remarks>
		card_upgrade_interface.Play( beforCard, afterCard, temp_model.after_rearity ) ;
	}

	public void Update(){
		// Only a Began phase on the first touch counts, so one tap sends one UsePush; the null
		// check covers the time after RemoveScene has cleared the interface.
		if ( Input.touchCount > 0 && Input.GetTouch (0).phase == TouchPhase.Began ) {
			if( card_upgrade_interface != null ){
				card_upgrade_interface.UsePush();
			}
		}
	}


	/// ------------------------------------------------------------
	/// <remarks>前後同シーン内で画面遷移処理を挟む為、休止状態へ移行させる。</remarks>
	private void EndCallback( AwakeningInterface.SceneParam callParam ){
		if ( callParam == AwakeningInterface.SceneParam.EndScene ) {
			camera.SetActive( true );
			
			/// --------------------------
			/// <remarks>Bgm再生( MYPAGE )。</remarks>
			SystemBgmAudioHandler.Instance.PlayBgm( SystemBgmAudioHandler.Sfx.MYPAGE );

			/// --------------------------
			/// <remarks>不用領域解除。</remarks>
			card_upgrade_interface.gameObject.SetActive(false);

			// RemoveScene runs on UISceneManager.Instance, so its lifetime does not depend on this
			// component. It waits one frame before teardown, while the CardUpgrade transition
			// below starts in the current frame.
			UISceneManager.Instance.StartCoroutine ( RemoveScene() );
			/// --------------------------
			/// <remarks>一覧画面へ戻る。</remarks>
			UISceneManager.Instance.Transition( UIScene.Id.CardUpgrade, new CardUpgradeModel(true), true );
		}
	}

	private IEnumerator RemoveScene(){
		yield return null;
		card_upgrade_interface.RemoveReference ();
		Destroy ( card_upgrade_interface.gameObject );
		card_upgrade_interface = null;
	}
	
	private void AudioCallback( AwakeningInterface.AudioParam audioParam, AwakeningInterface.PlayParam playParam ){
		// Without a matching SeData entry nothing plays, not even the voice; only a log line is
		// written.
		SeData setData = seDataList.Find( (data) =>
		                                     {
			return data.audioParam == audioParam;
		} );

		/// --------------------------
		/// <remarks>Se再生処理。</remarks>
		if ( setData != null ) {
			// VOICE plays the loaded voice_data instead of the entry's clip, after stopping any
			// current voice. The playParam branches below still run for the same entry, so VOICE
			// with PlayOnce also plays its clip.
			if ( audioParam == AwakeningInterface.AudioParam.VOICE ) {
				SimpleAudioPlayer.Instance.StopDefaultVOICE();
				SimpleAudioPlayer.Instance.PlayVoiceOneShot( voice_data );
			}

			if ( playParam == AwakeningInterface.PlayParam.PlayLoop ) {
				Debug.Log ( string.Format("Audio call [PlayLoop]: {0}", audioParam ) );
				SimpleAudioSource loopSe = SimpleAudioPlayer.Instance.PlaySeLoop( setData.clip );
				if ( loopSe != null ) {
					PlaySe temp = new PlaySe();
					temp.audioParam = audioParam;
					temp.loopAudioSource = loopSe;
					playSe.Add ( temp );
				}
			} else if ( playParam == AwakeningInterface.PlayParam.PlayOnce ) {
				Debug.Log ( string.Format("Audio call [PlayOnce]: {0}", audioParam ) );
				SimpleAudioPlayer.Instance.PlaySeOneShot( setData.clip );
			} else if( playParam == AwakeningInterface.PlayParam.Stop ){
				// Stop removes every recorded loop with this AudioParam and stops each one; an
				// exception from Stop is swallowed, so the record is removed anyway.
				playSe.RemoveAll( (data) =>
				                 {
					if( data.audioParam == audioParam ){
						try{
							data.loopAudioSource.Stop( true, true );
						} catch(Exception){
						}
						return true;
					}
					return false;
				} );
				Debug.Log ( string.Format("Audio call [Stop]: {0}", audioParam ) );
			}
		} else {
			Debug.Log ( string.Format("Audio call [None data]: {0}", audioParam ) );
		}
	}
}
