/*
 * Plays the gacha result animation and its audio, then returns to the gacha scene. Load hides the
 * main camera, instantiates the GashaInterface prefab, queues a big-card sprite and a get voice
 * per result, wires the scene and audio callbacks and starts playback. Update advances the
 * animation on a new touch or, after a voice finishes, once nextTimer runs out. AudioCallback
 * plays voices and sound effects and tracks the looping ones in playSe; EndCallback restores the
 * camera and BGM, starts the transition and schedules RemoveScene, which stops loops and destroys
 * the interface a frame later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Gasha;
using AssetBundles;
using Utility = AssetBundles.Utility;
using Audio;
using ELMERIA.Util;

// ガシャ演出のシーンクラス
public class GachaProductionScene : UIScene
{
    /// <summary>
    /// The main-camera object named Camera, found in Load and reactivated when the scene ends.
    /// </summary>
    private GameObject camera;
    public GashaInterface gasha_scene;
    private GashaInterface inter_face;
    private GachaResultListModel result_model;

    /// <summary>
    /// One clip per result, in the order of result_model.items.
    /// </summary>
    private AudioClip[] voice_data;     //Voice用.
    /// <summary>
    /// The voice now playing; cleared on a touch, in its end callback, or when auto-advance fires.
    /// </summary>
    private SimpleAudioSource voicePlaySource = null;
    /// <summary>
    /// Set when a voice ends; Update then waits for nextTimer before advancing on its own.
    /// </summary>
    private bool usePush = false;

    [Serializable]
    public class SeData
    {
        public GashaInterface.AudioParam audioParam;
        public AudioClip clip;
    }
    [Header("AudioData")]
    public List<SeData> seDataList = new List<SeData>();

    /// <summary>
    /// A looping sound still playing, kept so that a later Stop for the same event, or RemoveScene,
    /// can stop it.
    /// </summary>
    public class PlaySe
    {
        [HideInInspector]
        public GashaInterface.AudioParam audioParam;
        [HideInInspector]
        public SimpleAudioSource loopAudioSource;
    }
    private List<PlaySe> playSe = new List<PlaySe>();
    private DeltaTimer nextTimer = new DeltaTimer();

    
    /// <summary>
    /// The TopFilter image is shown only while this scene object is enabled.
    /// </summary>
    private void OnEnable()
    {
        GameObject topFilter = GameObject.Find("TopFilter");
        topFilter.GetComponent<UnityEngine.UI.Image>().enabled = true;
    }

    private void OnDisable()
    {
        GameObject topFilter = GameObject.Find("TopFilter");
        topFilter.GetComponent<UnityEngine.UI.Image>().enabled = false;
    }

    public override void Load(IModel data)
    {
        // Picks the first object tagged MainCamera whose name is Camera.
        GameObject[] maincameras = GameObject.FindGameObjectsWithTag("MainCamera");
        foreach (GameObject maincamera in maincameras)
        {
            if (maincamera.name == "Camera")  // あるかないか分からないのでここで判定
            {
                camera = maincamera;
                break;
            }
        }
        result_model = (GachaResultListModel)data;

        //メインカメラをOFFにしておく（ガシャ演出シーンで上書きされるため）
        camera.SetActive(false);

        // ガシャインターフェース
        if(inter_face != null)
        {
            // An interface left over from an earlier run is destroyed before a new one is loaded.
            Destroy(inter_face.gameObject);
        }

        ChildrenAssetLoader assetLoader = new ChildrenAssetLoader();
        // LoadingDataResources chooses between the bundle folder path and a bare asset name.
        if(AssetBundleManager.LoadingDataResources)
        {
            assetLoader.parentName = "Base/Prefabs/UI/Panel - Gasha/";
        }
        else
        {
            assetLoader.parentName = "GashaScene";
        }

        assetLoader.childrenName = "GashaScene";
        // The loaded prefab is instantiated and its GashaInterface kept; a null asset leaves
        // inter_face as it was.
        assetLoader.LoadCompCallbackAsset = (asset) =>
        {
            if(asset)
            {
                inter_face = Instantiate((GameObject)asset).GetComponent<GashaInterface>();
            }
        };
        AssetBundleManager.Instance.LoadAssetStorage(assetLoader);

        
        assetLoader = new ChildrenAssetLoader();
        GachaResultModel[] items = result_model.items;
        int max = items.Length;
        for(int i=0;i<max;i++){
            assetLoader.parentName = AssetBundles.Utility.GetBigCardsBundlePath(items[i].card_masters_id);
            assetLoader.childrenName = CardPaths.BigCard(items[i].card_masters_id);

            assetLoader.LoadCompCallbackSprite = (asset) => {
                //これ以降マスタデータ見て取得して良い.
                inter_face.AddQueCard(asset, items[i].card_rarity);
            };

            AssetBundleManager.Instance.LoadAssetStorage(assetLoader);
        }

        assetLoader = new ChildrenAssetLoader();
        voice_data = new AudioClip[max];
        Dictionary<int, AW_MasterManager.CardMaster> card_dic = AW_MasterManager.MasterManager.Instanse.CardMaster;
        for(int i=0;i<max;i++){
            // The voice asset depends on rarity: rarity 8 uses the card group's unique voice with
            // a _1 suffix, rarity 5 and above the card group's unique voice, and lower rarities
            // the character's common voice.
            if(items[i].card_rarity == 8) {
                string path_card = "UNI_SYS_VOICE_ID_" + card_dic[items[i].card_masters_id].card_group + "_1";
                assetLoader.parentName = AssetBundleManager.LoadingDataResources ? Utility.GetBundlePath( Utility.PathList.UNIQUE_CHARACTER_VOICE ) + path_card : path_card;
            }else if(items[i].card_rarity >= 5) {
                string path_card = "UNI_SYS_VOICE_ID_" + card_dic[items[i].card_masters_id].card_group;
                assetLoader.parentName = AssetBundleManager.LoadingDataResources ? Utility.GetBundlePath( Utility.PathList.UNIQUE_CHARACTER_VOICE ) + path_card : path_card;
            }else{
                string path_card = "COM_SYS_VOICE_CHA_" + card_dic[items[i].card_masters_id].character;
                assetLoader.parentName = AssetBundleManager.LoadingDataResources ? Utility.GetBundlePath( Utility.PathList.COMMON_CHARACTER_VOICE ) + path_card : path_card;
            }
            assetLoader.childrenName = AssetBundleManager.LoadingDataResources ? "GET/CAR_GET_1" : "CAR_GET_1";

            assetLoader.LoadCompCallbackAudio = (asset) => {
                voice_data[i] = asset;
            };

            AssetBundleManager.Instance.LoadAssetStorage(assetLoader);
        }

        inter_face.SetSceneCallback(new GashaInterface.SceneCallback(this.EndCallback));
        inter_face.SetAudioCallback(new GashaInterface.AudioCallback(this.AudioCallback));

        inter_face.Play();

        // BGM stays stopped during the animation; EndCallback starts it again on Preload or
        // EndScene.
        SystemBgmAudioHandler.Instance.StopBgm();

        usePush = false;
    }

    public void Update()
    {
        // Auto-advance: once nextTimer ends after a voice, the animation is pushed on once and the
        // frame returns without reading touches.
        if( usePush )
        {
            nextTimer.Update(Time.deltaTime);
            if(nextTimer.IsEnd())
            {
                if(voicePlaySource != null)
                {
                    voicePlaySource = null;
                }

                if(inter_face != null)
                {
                    inter_face.UsePush();
                }

                usePush = false;
                return;
            }
        }

        if (Input.touchCount > 0)
        {
            switch (Input.GetTouch(0).phase)
            {
                // A new touch cancels any pending auto-advance, cuts the voice off and advances at
                // once; other touch phases are ignored.
                case TouchPhase.Began:
                    usePush = false;
                    if(voicePlaySource != null)
                    {
                        voicePlaySource.Stop(false, true);
                        voicePlaySource = null;
                    }

                    if(inter_face != null)
                    {
                        inter_face.UsePush();
                    }
                    break;
                default:
                    break;

            }
        }
    }

    // ガシャ演出インターフェースから呼び出される
    private void EndCallback(GashaInterface.SceneParam callParam)
    {
        // Preload and EndScene both start the my-page BGM; other scene events do nothing here.
        if(callParam == GashaInterface.SceneParam.Preload)
        {
            SystemBgmAudioHandler.Instance.PlayBgm(SystemBgmAudioHandler.Sfx.MYPAGE);
        }
        if(callParam == GashaInterface.SceneParam.EndScene) {
            camera.SetActive(true);
            SystemBgmAudioHandler.Instance.PlayBgm(SystemBgmAudioHandler.Sfx.MYPAGE);

            //ガシャインターフェースが消えるので親を非アクティブにしておく（二重に触れないようにする為）
            inter_face.gameObject.SetActive(false);
            UISceneManager.Instance.StartCoroutine(RemoveScene());
            //TransitionでGachaSceneへ。第３引数をtrueにしてGachaSceneに戻った時にDispatchしないようにする
            UISceneManager.Instance.Transition(UIScene.Id.Gacha, null, true, string.Empty);
        }
    }

    // ガシャ演出インターフェースから維持されているインスタンスとか消しておいて欲しいの。
    private IEnumerator RemoveScene()
    {
        // Waits one frame before tearing the interface down.
        yield return null;

        // Once the interface is gone, a repeated call does nothing.
        if( inter_face != null)
        {
            for (int i = 0; i < playSe.Count; ++i)
            {
                // A failing Stop is swallowed, so one bad source does not keep the rest from
                // stopping.
                try
                {
                    playSe[i].loopAudioSource.Stop(true, true);
                }
                catch (System.Exception)
                {

                }
            }
            playSe.Clear();
            inter_face.RemoveReference();
            Destroy(inter_face.gameObject);
            inter_face = null;
        
            //使われていないテクスチャを解放
            Resources.UnloadUnusedAssets();
        }
    }

    // 各演出タイミングでのSE再生と、再生状況に応じてSEの再生を止める
    private void AudioCallback(GashaInterface.AudioParam audioParam, GashaInterface.PlayParam playParam, int currentCardIdx)
    {
        // Finds the first SeData set up for this event; with none, only a log line is written.
        SeData call_data = seDataList.Find((SeData data) =>
        {
            return data.audioParam == audioParam;
        });

        if (call_data != null)
        {
            // For VOICE, the default voice is stopped and this card's clip plays with AudioEndCall
            // as its end handler; currentCardIdx is treated as 1-based, so card 1 plays
            // voice_data[0].
            if( audioParam == GashaInterface.AudioParam.VOICE)
            {
                SimpleAudioPlayer.Instance.StopDefaultVOICE();
                voicePlaySource = SimpleAudioPlayer.Instance.PlayVoice(voice_data[currentCardIdx -1], this.AudioEndCall);
            }

            if(playParam == GashaInterface.PlayParam.PlayLoop)
            {
                Debug.Log(string.Format("Audio call [PlayLoop]: {0}", audioParam));
                // Only a non-null loop source is tracked for a later Stop.
                SimpleAudioSource loopAudio = SimpleAudioPlayer.Instance.PlaySeLoop(call_data.clip);
                if(loopAudio != null)
                {
                    PlaySe input = new PlaySe();
                    input.audioParam = audioParam;
                    input.loopAudioSource = loopAudio;
                    playSe.Add(input);
                }
            }
            else if(playParam == GashaInterface.PlayParam.PlayOnce)
            {
                Debug.Log(string.Format("Audio call [PlayOnce]: {0}", audioParam));
                SimpleAudioPlayer.Instance.PlaySeOneShot(call_data.clip);
            }
            else if(playParam == GashaInterface.PlayParam.Stop)
            {
                // Stop ends every tracked loop for this event, not just the newest, and removes
                // each from playSe even if stopping throws.
                playSe.RemoveAll((PlaySe data) => {
                    if(data.audioParam == audioParam)
                    {
                        try
                        {
                            //ループ再生してるのを停止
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

    private void AudioEndCall(SimpleAudioSource playSource){
        // Does nothing once voicePlaySource has been cleared; otherwise it arms nextTimer and
        // usePush so that Update advances after the timer.
        if(voicePlaySource != null)
        {
            usePush = true;
            voicePlaySource = null;
            nextTimer.Set(0.0f, 100f, 1.0f, true);
        }
    }
}
