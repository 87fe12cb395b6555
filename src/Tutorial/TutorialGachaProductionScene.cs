/*
 * Runs the tutorial's gacha draw animation for a GachaResultListModel. Load hides the scene
 * camera, creates a GashaInterface prefab from an asset bundle or Resources, and sends one load
 * request per drawn card for its big card sprite and one for its get-voice clip. The interface
 * then drives the show, calling AudioCallback to start, loop or stop sound effects and EndCallback
 * at named scene points. When a voice clip ends, AudioEndCall arms nextTimer. Update then advances
 * the interface through UsePush, either when that timer runs out or as soon as a new touch begins.
 * At EndScene the top bar is refilled from tutorial data, the camera comes back, and RemoveScene
 * tears the interface down one frame later.
 */
namespace Tutorial
{
	using Audio;
	using AW_MasterManager;
	using AssetBundles;
	using Utility = AssetBundles.Utility;
	using Gasha;
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using ELMERIA.Util;

	public class TutorialGachaProductionScene : TutorialUIScene
	{
		/// <summary>
		/// Inspector pairing of an audio event with the clip AudioCallback plays for it;
		/// AudioCallback uses the first entry whose audioParam matches.
		/// </summary>
		[System.Serializable]
		public class SeData
		{
			public GashaInterface.AudioParam	audioParam;
			public AudioClip					clip;
		}
		/// <summary>
		/// 再生SE
		/// </summary>
		public class PlaySe
		{
			/// <summary>
			/// Event this looping source was started for, so a later Stop for the same event can
			/// find and stop it.
			/// </summary>
			[HideInInspector]
			public GashaInterface.AudioParam	audioParam;
			[HideInInspector]
			public SimpleAudioSource			loopAudioSource;
		}
		#region Field
		/// <summary>
		/// Object named "Camera" among those tagged MainCamera; it is deactivated during the
		/// production and reactivated at EndScene.
		/// </summary>
		GameObject camera;
		public GashaInterface gasha_scene;
		/// <summary>
		/// Instance of the production prefab created in Load; RemoveScene sets it to null after
		/// destroying it.
		/// </summary>
		GashaInterface inter_face;
		GachaResultListModel result_model;
		/// <summary>
		/// Get-voice clips by card position, so voice_data[k] belongs to result_model.items[k];
		/// filled by the loader callbacks.
		/// </summary>
		AudioClip[] voice_data;
		/// <summary>
		/// Voice currently playing. A tap stops it and clears it, and AudioEndCall clears it when
		/// it ends, so whichever comes first decides whether the timer is armed.
		/// </summary>
		SimpleAudioSource voicePlaySource;
		/// <summary>
		/// Set when a voice finishes on its own; while true, Update runs nextTimer and advances the
		/// interface once the timer ends.
		/// </summary>
		bool usePush = false;
		[Header("AudioData")]
		public List<SeData> seDataList = new List<SeData>();	// 再生するAudioClip

		/// <summary>
		/// Looping SE sources still running, kept so Stop events and RemoveScene can stop them.
		/// </summary>
		List<PlaySe> playSe = new List<PlaySe>();				// 再生したSE
		DeltaTimer nextTimer = new DeltaTimer();
		#endregion

		#region cs

		/// <summary>
		/// Turns on the TopFilter image while this scene is enabled, and OnDisable turns it off
		/// again; an object named TopFilter must exist for Find to return it.
		/// </summary>
		private void OnEnable()
		{
			GameObject s_tmp = GameObject.Find("TopFilter");
			s_tmp.GetComponent<UnityEngine.UI.Image>().enabled = true;
		}

		private void OnDisable()
		{ 
			GameObject s_tmp = GameObject.Find("TopFilter");
			s_tmp.GetComponent<UnityEngine.UI.Image>().enabled = false;
		}

		/// データ設定
		/// </summary>
		public override void Load(IModel data)
		{
			// Picks the first MainCamera-tagged object named exactly "Camera"; one must be found,
			// since it is deactivated below and reactivated in EndCallback.
			GameObject[] cameras = GameObject.FindGameObjectsWithTag("MainCamera");
			foreach( var c in cameras )
			{
				if( c.name == "Camera" )
				{
					camera = c;
					break;
				}
			}

			// data must be a GachaResultListModel: 'as' gives null for any other type, and both
			// item loops below read result_model.items.
			result_model = data as GachaResultListModel;
			camera.SetActive(false);

            // Drops an interface left from an earlier Load before a new one is created.
            if (inter_face != null)
            {
                Destroy(inter_face.gameObject);
            }
			{
				ChildrenAssetLoader table = new ChildrenAssetLoader();
				// With LoadingDataResources the prefab is looked up under the Base/Prefabs panel
				// folder; otherwise the GashaScene name is used as the parent.
				if (AssetBundleManager.LoadingDataResources) {
					table.parentName = "Base/Prefabs/UI/Panel - Gasha/";
				} else {
					table.parentName = "GashaScene";
				}
				table.childrenName = "GashaScene";
				// inter_face is assigned only in this callback, and Load calls into it right after
				// these requests, so it depends on this callback having run by then.
				table.LoadCompCallbackAsset = delegate(Object asset) {
					if( asset ){
						inter_face = Instantiate((GameObject)asset).GetComponent<GashaInterface>();
                    }
                };
				AssetBundleManager.Instance.LoadAssetStorage( table );
			}
            {  //カードの読み込み
                // One ChildrenAssetLoader is reused for every card: each request sets the card's
                // bundle path and big-card name, and the loaded sprite is queued on the interface
                // with a rarity.
                ChildrenAssetLoader table = new ChildrenAssetLoader();
                GachaResultModel[] models = result_model.items;
				int num = models.Length;
                for( int i = 0; i < num; ++i )
				{
					table.parentName = Utility.GetBigCardsBundlePath( models[i].card_masters_id );
					table.childrenName = CardPaths.BigCard( models[i].card_masters_id );
                    table.LoadCompCallbackSprite = delegate(Sprite asset) {
						inter_face.AddQueCard(asset, models[i].card_rarity);
					};
					AssetBundleManager.Instance.LoadAssetStorage( table );
                }
            }
			{  //サウンドの読み込み
				ChildrenAssetLoader table = new ChildrenAssetLoader();
				GachaResultModel[] models = result_model.items;
				int num = models.Length;
				// Sized to the item count; AudioCallback later reads it with a 1-based card index.
				voice_data = new AudioClip[num];
				// Every drawn card_masters_id must be a key here, because the dictionary indexer
				// throws on a missing key.
				Dictionary<int, CardMaster> cardMaster = MasterManager.Instanse.CardMaster;
                
				for ( int i = 0; i < num; ++i )
				{
                    // Voice by rarity: 8 gets the unique voice with suffix _1, any other rarity of
                    // 5 or more gets the plain unique voice of the card group, and lower rarities
                    // get the common voice of the character. Example: rarity 6 with card_group 12
                    // asks for UNI_SYS_VOICE_ID_12.
                    if(models[i].card_rarity == 8)
                    {
						string fileName = string.Format("UNI_SYS_VOICE_ID_{0}_1", cardMaster[models[i].card_masters_id].card_group);
						table.parentName = AssetBundleManager.LoadingDataResources ? Utility.GetBundlePath( Utility.PathList.UNIQUE_CHARACTER_VOICE ) + fileName: fileName;
                    }
					else if(models[i].card_rarity >= 5)
                    {
						string fileName = string.Format("UNI_SYS_VOICE_ID_{0}", cardMaster[models[i].card_masters_id].card_group);
						table.parentName = AssetBundleManager.LoadingDataResources ? Utility.GetBundlePath( Utility.PathList.UNIQUE_CHARACTER_VOICE ) + fileName: fileName;
                    }
					else
					{
						string fileName = string.Format("COM_SYS_VOICE_CHA_{0}", cardMaster[models[i].card_masters_id].character);
						table.parentName = AssetBundleManager.LoadingDataResources ? Utility.GetBundlePath( Utility.PathList.COMMON_CHARACTER_VOICE ) + fileName : fileName;
                    }

					// The clip name is the same for every card; when LoadingDataResources is set
					// it sits under a GET folder.
					table.childrenName = AssetBundleManager.LoadingDataResources ? "GET/CAR_GET_1" : "CAR_GET_1";
					// Copies i so each callback writes its own slot; a for-loop variable captured
					// directly is shared by every closure.
					int number = i;
					table.LoadCompCallbackAudio = delegate(AudioClip asset) {
						voice_data[number] = asset;
					};
					AssetBundleManager.Instance.LoadAssetStorage( table );
				}
			}

			// Both callbacks are registered before Play, so the first scene and audio events reach
			// this class.
			inter_face.SetSceneCallback( EndCallback );
			inter_face.SetAudioCallback( AudioCallback );
			inter_face.Play();

            // Stops the menu BGM for the production; EndCallback restarts MYPAGE at Lighting and
            // again at EndScene.
            SystemBgmAudioHandler.Instance.StopBgm();
		}
		#endregion

		#region Private
		/// <summary>
		/// Advances the production in one of two ways: when nextTimer runs out after a voice ended
		/// on its own, or at once when a touch begins. The return after the timer fires means a
		/// single frame never triggers both.
		/// </summary>
		public void Update()
		{
			if( usePush ){
				nextTimer.Update( Time.deltaTime );
				if( nextTimer.IsEnd() ){
					if(voicePlaySource != null) {
						voicePlaySource = null;
					}

					if(inter_face != null) {
						inter_face.UsePush();
					}

					usePush = false;
					return;
				}
			}
			if( Input.touchCount > 0 ){
				// A new touch cancels any pending auto-advance and cuts the voice off. Clearing
				// voicePlaySource also keeps AudioEndCall from arming the timer if the stopped
				// clip reports its end.
				if( Input.GetTouch(0).phase == TouchPhase.Began) {
					usePush = false;
					if(voicePlaySource != null) {
						voicePlaySource.Stop(false, true);
						voicePlaySource = null;
					}

					if(inter_face != null ) {
						inter_face.UsePush();
					}
				}
			}
		}

		/// ガシャ演出終了時の呼び出し
		/// </summary>
		void EndCallback(GashaInterface.SceneParam callParam)
		{
			// Lighting only restarts the MYPAGE BGM; EndScene performs the full hand-back to the
			// tutorial gacha top.
			if(callParam == GashaInterface.SceneParam.Lighting)
			{
				SystemBgmAudioHandler.Instance.PlayBgm(SystemBgmAudioHandler.Sfx.MYPAGE);
			}

			if (callParam == GashaInterface.SceneParam.EndScene) {
				// Re-binds the tutorial top bar as UserStatusManager's TopBarView before it is
				// shown; a child named "Tutorial Top bar" must exist under the parent.
				GameObject top_bar = transform.parent.transform.Find("Tutorial Top bar").gameObject;
				UserStatusManager.Instance.TopBarView = top_bar.GetComponent<TopBarView>();

				TutorialData tutorial_data = TutorialBootManager.Instance.tutorial_data;
				UserStatusModel us_data = TutorialBootManager.Instance.us_data;
				UserStoneModel st_data = new UserStoneModel();

				// Fills the shared us_data from tutorial_data: battle stamina from now_ae, every
				// other stamina value from max_ae, no recovery wait, and today's date as the last
				// recovery time.
				us_data.Name = string.Empty;
				us_data.IngameNowBattleStamina = tutorial_data.user_satus.now_ae;
				us_data.MaxBattleStamina = tutorial_data.user_satus.max_ae;
				us_data.IngameNowStamina = tutorial_data.user_satus.max_ae;
				us_data.MaxStamina = tutorial_data.user_satus.max_ae;
				us_data.RestStaminaTime = 0;
				us_data.RestBattleStaminaTime = 0;
				us_data.Level = tutorial_data.user_satus.user_level;
				us_data.next_exp = tutorial_data.user_satus.user_next_exp;
				us_data.previous_recovery_time = System.DateTime.Today.ToString();
				us_data.previous_recovery_time_battle_stamina = System.DateTime.Today.ToString();

				// Both stone counts in the tutorial stone data are zeroed before the top bar shows
				// them.
				TutorialBootManager.Instance.s_data.freeStone = 0;
				TutorialBootManager.Instance.s_data.paidStone = 0;

				UserStatusManager.Instance.TopBarView.Display(us_data, TutorialBootManager.Instance.s_data);

				// Order: camera and BGM come back, the interface is hidden, teardown is queued,
				// then the transition to the Gacha top starts.
				camera.SetActive(true);
				SystemBgmAudioHandler.Instance.PlayBgm(SystemBgmAudioHandler.Sfx.MYPAGE);
                inter_face.gameObject.SetActive(false);
                // Started on the scene manager rather than on this object, so the coroutine does
                // not depend on this scene staying active through the transition.
                Tutorial.TutorialUISceneManager.Instance.StartCoroutine(RemoveScene());
                Tutorial.TutorialUISceneManager.Instance.LocalTransition(TutorialUIScene.Id.Gacha, null, true);
			}
		}

		/// <summary>
		/// 操作に邪魔ならインターフェイスを消してしまって結構です
		/// </summary>
		IEnumerator RemoveScene()
		{
			// Yielding first lets the LocalTransition call that follows StartCoroutine run before
			// the teardown.
			yield return null;
			if( inter_face != null ){
				for( int i = 0; i < playSe.Count; ++i ){
					// Each Stop is wrapped in its own try, so a source that throws does not keep
					// the remaining ones from being stopped.
					try{
						playSe[i].loopAudioSource.Stop( true, true );
					}catch( System.Exception e){}
				}
				playSe.Clear();

				// RemoveReference is called on the interface before its object is destroyed, and
				// UnloadUnusedAssets runs only after both.
				inter_face.RemoveReference();

				Destroy( inter_face.gameObject );
				inter_face = null;

				Resources.UnloadUnusedAssets();
				yield break;
			}
			yield break;
		}

		/// サウンド再生の呼び出し
		/// </summary>
		void AudioCallback(GashaInterface.AudioParam audioParam, GashaInterface.PlayParam playParam, int currentCardIdx)
		{
			// Finds the first SeData for this event. With no entry nothing plays, not even the
			// voice, and only a log line is written.
			SeData seData = seDataList.Find( (SeData data) => {
					return data.audioParam == audioParam;
					});
			if( seData != null ){
				if ( audioParam == GashaInterface.AudioParam.VOICE )
				{
					SimpleAudioPlayer.Instance.StopDefaultVOICE();
					// currentCardIdx is 1-based, so card 1 plays voice_data[0]. The default voice
					// is stopped first, and AudioEndCall runs when this clip ends.
					voicePlaySource = SimpleAudioPlayer.Instance.PlayVoice(voice_data[ currentCardIdx - 1 ], AudioEndCall);
				}
			
				// For PlayLoop the returned source is kept in playSe; a null source is not
				// tracked.
				if(playParam == GashaInterface.PlayParam.PlayLoop) {
					Debug.Log(string.Format("Audio call [PlayLoop]: {0}",audioParam));
					SimpleAudioSource loopAudioSource = SimpleAudioPlayer.Instance.PlaySeLoop(seData.clip);
					if( loopAudioSource != null ){
						PlaySe pData = new PlaySe();
						pData.audioParam = audioParam;
						pData.loopAudioSource = loopAudioSource;
						playSe.Add( pData );
					}
				} else if( playParam == GashaInterface.PlayParam.PlayOnce ){
					Debug.Log(string.Format("Audio call [PlayOnce]: {0}",audioParam));
					SimpleAudioPlayer.Instance.PlaySeOneShot( seData.clip );
				} else if( playParam == GashaInterface.PlayParam.Stop ){
					// Stop ends and removes every tracked loop for this event, so two PlayLoop
					// calls for the same event are both stopped.
					playSe.RemoveAll( (data) => {
							if( data.audioParam == audioParam ){
							try{
							data.loopAudioSource.Stop( true, true );
							} catch( System.Exception ex) {}
							return true;
							}
							return false;
							});
					Debug.Log(string.Format("Audio call [Stop]: {0}",audioParam));
				}
			}else{
				Debug.Log(string.Format("Audio call [None data]: {0}",audioParam));
			}
		}

		/// <summary>
		/// Arms the auto-advance only if no tap has already cut the voice off, since a tap sets
		/// voicePlaySource to null first.
		/// </summary>
		void AudioEndCall(SimpleAudioSource audioSource) {
			if(voicePlaySource != null) {
				usePush = true;
				voicePlaySource = null;
				nextTimer.Set(0.0f, 100.0f, 1.0f, true);
			}
		}
		#endregion
	}
}
