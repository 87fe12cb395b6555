/*
 * Plays the PushLimits production. Load takes over the card panel from the model and hides the
 * main camera. It replaces any existing RebirthScene with a fresh clone, loads both big card
 * sprites and the material character's voice, switches the BGM and starts playback. From then on
 * the rebirth instance drives the scene through two callbacks. AudioCallback plays, loops or stops
 * effects found in seDataList. EndCallback shows the panel with one more overlap on CardDisp, and
 * on EndScene it restores the camera and music, removes the rebirth instance a frame later and
 * transitions to the PushLimits screen.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UI;
using UI.Components;
using AssetBundles;
using Audio;
using Rebirth;
using UI.Panels.Title.PushLimits;


public class PushLimitsProductionModel : Model
{
	public int main_card_id;
	public int material_card_id;
	/// <summary>
	/// A value of -1 means none; GetOption_ turns any other value into the transition option once.
	/// </summary>
	public int mainCardUserCardsId = -1;
	/// <summary>
	/// Ownership of this panel passes to the scene in Load, which then clears this field.
	/// </summary>
	public PushLimitsCardParam cardPanelInstance;
}

public class PushLimitsProductionScene : UIScene
{
	PushLimitsProductionModel temp_model;

	/// <summary>
	/// The MainCamera-tagged object named Camera, disabled during the production and enabled again
	/// at EndScene.
	/// </summary>
	private GameObject camera;
	private RebirthInterface rebirth_instance;

	/// <summary>
	/// リバースシーン
	/// </summary>
	public RebirthInterface rebirth_scene;

	private AudioClip voice_data;

	// カードステータスイメージ
	private PushLimitsCardParam statusImage;

	[System.Serializable]
	public class SeData
	{
		public RebirthInterface.AudioParam audioParam;
		public AudioClip clip;
	}
	/// <summary>
	/// Records a looping source so that a later Stop event for the same audioParam can find and
	/// stop it.
	/// </summary>
	public class PlaySe
	{
		[HideInInspector]
		public RebirthInterface.AudioParam audioParam;
		[HideInInspector]
		public SimpleAudioSource loopAudioSource;
	}

	[Header("AudioData")]
	/// <summary>
	/// BGM
	/// </summary>
	public AudioClip bgm;
	/// <summary>
	/// SE
	/// </summary>
	public List<SeData> seDataList = new List<SeData>();
	/// <summary>
	/// 再生中のSE
	/// </summary>
	List<PlaySe> playSe = new List<PlaySe>();



	/// <summary>
	/// The TopFilter image is enabled only while this scene is enabled; both handlers need that
	/// object to exist.
	/// </summary>
	void OnEnable()
	{
		var topFilter = GameObject.Find( "TopFilter" );
		topFilter.GetComponent<Image>().enabled = true;
	}

	void OnDisable()
	{
		SimpleAudioPlayer.Instance.StopDefaultVOICE();
		voice_data = null;

		var topFilter = GameObject.Find( "TopFilter" );
		topFilter.GetComponent<Image>().enabled = false;
	}

	public override void Load(IModel data)
	{
		temp_model = (PushLimitsProductionModel)data;

		statusImage = temp_model.cardPanelInstance;
		var parent = GameObject.Find("TopCanvas");
		statusImage.transform.SetParent( parent.transform, false );
		// The panel is now parented under TopCanvas and owned here, so the model no longer refers
		// to it.
		temp_model.cardPanelInstance = null;

		// Load expects a MainCamera-tagged object named exactly Camera.
		GameObject[] sceneObjs = GameObject.FindGameObjectsWithTag("MainCamera");
		foreach(GameObject ob in sceneObjs)
		{
			if(ob.name == "Camera")
			{
				camera = ob;
				break;
			}
		}
		camera.SetActive (false);

		var find_rebirth_scene = GameObject.Find("RebirthScene");
		if(find_rebirth_scene != null)
		{
			Destroy(find_rebirth_scene);
		}
		rebirth_instance = Utils.Clone (rebirth_scene);
		rebirth_instance.SetSceneCallback(EndCallback);
		rebirth_instance.SetAudioCallback(AudioCallback);

		Sprite reberthCard = null;
		Sprite materialCard = null;

		ChildrenAssetLoader loader;
		loader = new ChildrenAssetLoader ();
		loader.parentName = AssetBundles.Utility.GetBigCardsBundlePath (temp_model.main_card_id);
		loader.childrenName = CardPaths.BigCard( temp_model.main_card_id);
		//リバースするカード
		loader.LoadCompCallbackSprite = (asset)=>{
			reberthCard = asset;
		};
		AssetBundleManager.Instance.LoadAssetStorage(loader);

		//下に敷くカード
		loader = new ChildrenAssetLoader ();
		loader.parentName = AssetBundles.Utility.GetBigCardsBundlePath (temp_model.material_card_id);
		loader.childrenName = CardPaths.BigCard( temp_model.material_card_id );
		loader.LoadCompCallbackSprite = (asset)=>{
			materialCard = asset;
		};
		AssetBundleManager.Instance.LoadAssetStorage(loader);

		SystemBgmAudioHandler.Instance.StopBgm ();
		SimpleAudioPlayer.Instance.PlayBgm(bgm, 1.0f);


		var cache = AW_MasterManager.MasterManager.Instanse.CardMaster;
		ChildrenAssetLoader charaVoiceLoader = new ChildrenAssetLoader();

		// マテリアルカードの参照を生成
		string loadSource = string.Format( "COM_SYS_VOICE_CHA_{0}", cache[ temp_model.material_card_id ].character );

		// With LoadingDataResources set, the bundle path is prefixed and the clip is looked up in
		// a PUSHLIMITS subfolder; otherwise bare names are used. The name includes the material
		// card's character value from CardMaster.
		charaVoiceLoader.parentName = AssetBundleManager.LoadingDataResources ? AssetBundles.Utility.GetBundlePath( AssetBundles.Utility.PathList.COMMON_CHARACTER_VOICE ) + loadSource : loadSource;
		charaVoiceLoader.childrenName = AssetBundleManager.LoadingDataResources ? "PUSHLIMITS/CAR_PUSHLIMITS_1" : "CAR_PUSHLIMITS_1";
		charaVoiceLoader.LoadCompCallbackAudio = (asset) =>
		{
			voice_data = asset;
		};

		AssetBundleManager.Instance.LoadAssetStorage( charaVoiceLoader );

		rebirth_instance.Play(reberthCard, materialCard);
	}

	public void Update()
	{

		if(Input.touchCount > 0)
		{
			// Each new first touch asks the rebirth instance to advance, but only while an
			// instance exists.
			if (Input.GetTouch(0).phase == TouchPhase.Began && rebirth_instance != null)
			{
				rebirth_instance.UsePush();
			}
		}
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	/// <param name="callParam">Call parameter.</param>
	private void EndCallback(RebirthInterface.SceneParam callParam)
	{
		// CardDisp adds one overlap to the panel, then pins it at y -1130 with unit scale before
		// showing it.
		if(callParam == RebirthInterface.SceneParam.CardDisp ) 
		{
			statusImage.AddOverlapCount();
			RectTransform rect = statusImage.GetComponent<RectTransform>();
			// 座標設定
			Vector2 position = rect.anchoredPosition;
			position.y = -1130;
			rect.anchoredPosition = position;

			// スケール設定
			rect.localScale = new Vector3( 1f, 1f, 1f );
			statusImage.gameObject.SetActive( true );
		}

		// Teardown order: the panel is destroyed, the camera and music are restored, and the
		// rebirth instance is hidden now and destroyed one frame later; the transition comes last.
		if(callParam == RebirthInterface.SceneParam.EndScene){
			Destroy(statusImage.gameObject);
			statusImage = null;
			camera.SetActive (true);
			rebirth_instance.gameObject.SetActive (false);
			SimpleAudioPlayer.Instance.StopBgm();
			SystemBgmAudioHandler.Instance.PlayBgm( SystemBgmAudioHandler.Sfx.MYPAGE );
			//unload
			UISceneManager.Instance.StartCoroutine(RemoveScene());
			//1 frame待つ必要がある


			string option = GetOption_();
			// The removal coroutine is hosted by UISceneManager, so it does not depend on this
			// component staying active. The option carries the main card's user id, if there is
			// one.
			UISceneManager.Instance.Transition(UIScene.Id.PushLimits, new PushLimitsModel(true), true, option);
		}
	}

	/// <summary>
	/// Returns the id once and resets it to -1: 1234 gives "1234", and a second call gives an empty
	/// string.
	/// </summary>
	private string GetOption_()
	{
		string result = string.Empty;
		if( temp_model.mainCardUserCardsId != -1 )
		{
			result = temp_model.mainCardUserCardsId.ToString();
			temp_model.mainCardUserCardsId = -1;
		}
		return result;
	}

	/// <summary>
	/// scene削除のcoroutine
	/// </summary>
	private IEnumerator RemoveScene(){
		// Waits one frame before destroying the rebirth instance and unloading unused assets; the
		// null check makes a second run do nothing.
		yield return null;

		if (rebirth_instance != null) {
			rebirth_instance.RemoveReference ();
			Destroy (rebirth_instance.gameObject);
			rebirth_instance = null;
			Resources.UnloadUnusedAssets ();
		}
	}

	/// <summary>
	/// SEやボイスの再生停止を行う外部メソッド.
	/// </summary>
	/// <param name="audioParam">Audio parameter.</param>
	/// <param name="playParam">Play parameter.</param>
	private void AudioCallback(RebirthInterface.AudioParam audioParam, RebirthInterface.PlayParam playParam)
	{
		// Events with no seDataList entry are only logged; a VOICE event also replaces any playing
		// voice with the loaded character clip.
		SeData targetSeData = seDataList.Find(data => data.audioParam == audioParam);
		//audioParam。再生すべきSEのパラメータ。
		if (targetSeData != null)
		{
			//再生すべきSEがパラメータのなかに存在する

			if( audioParam == RebirthInterface.AudioParam.VOICE)
			{
				SimpleAudioPlayer.Instance.StopDefaultVOICE();
				SimpleAudioPlayer.Instance.PlayVoiceOneShot(voice_data, 1);
			}


			if (playParam == RebirthInterface.PlayParam.PlayLoop)
			{
				//paramがloop再生すべきものである場合
				Debug.Log(string.Format("Audio call [PlayLoop]: {0}", audioParam));
				SimpleAudioSource loopAudio = SimpleAudioPlayer.Instance.PlaySeLoop(targetSeData.clip, 1);
				if (loopAudio != null)
				{
					//playseに追加。
					PlaySe addPlaySe = new PlaySe();
					addPlaySe.audioParam = audioParam;
					addPlaySe.loopAudioSource = loopAudio;
					playSe.Add(addPlaySe);
				}
			}
			else if (playParam == RebirthInterface.PlayParam.PlayOnce)
			{
				//paramが一度再生するものである場合
				Debug.Log(string.Format("Audio call [PlayOnce]: {0}", audioParam));
				SimpleAudioPlayer.Instance.PlaySeOneShot(targetSeData.clip, 1);
			}
			else if (playParam == RebirthInterface.PlayParam.Stop)
			{
				//paramが停止すべきものである場合
				playSe.RemoveAll(data =>
					{
						if (data.audioParam == audioParam)
						{
							try
							{
								data.loopAudioSource.Stop(true, true);
							}
							catch (System.Exception)
							{
							}
							return true;
						}
						return false;
					});
				Debug.Log(string.Format("Audio call [Stop]: {0}", audioParam));
			}
		}
		else
		{
			Debug.Log(string.Format("Audio call [None data]: {0}", audioParam));
		}

	}


}
