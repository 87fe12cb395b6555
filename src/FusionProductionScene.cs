/*
 * Plays the fusion result animation with its sounds, then returns to the fusion screen. Load hides
 * the main camera, clones the animation prefab and registers EndCallback and AudioCallback on the
 * clone. It then requests the material, base card and optional level-up voice assets, starts the
 * BGM and calls Play. From there the clone drives everything: sound requests arrive through
 * AudioCallback, which tracks looping sources in playSe. UserDecided and EndScene arrive through
 * EndCallback, which shows the result view and then tears the scene down.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Audio;
using CharaExtend;
using AssetBundles;
using AW_DataClasses;
using AW_MasterManager;

using IntegerUfArrayClass = System.Collections.Generic.Dictionary<int, AW_MasterManager.CardMaster>;

public class FusionProductionScene : UIScene
{
    /// <summary>
    /// Inspector entry that pairs an animation audio request with the clip to play for it;
    /// AudioCallback uses the first entry whose audioParam matches.
    /// </summary>
    [Serializable]
    public class SeData
    {
        public CharaExtend.ExtendInterface.AudioParam audioParam;
        public AudioClip clip;
    }

    /// <summary>
    /// Record of a looping sound that is still playing, kept so a later Stop request for the same
    /// audioParam can find its source.
    /// </summary>
    public class PlaySe
    {
        [HideInInspector]   // 再生中のAudioParam
        public CharaExtend.ExtendInterface.AudioParam audioParam;
        [HideInInspector]   // 再生中にセットされたAudioSource
        public SimpleAudioSource loopAudioSource;
    }

    private FusionProductionModel temp_model;
    private GameObject camera;              // 素材選択中のカメラ
    public ExtendInterface extend_scene;    // アニメーションを再生するプレファブ
    private ExtendInterface extend_interface;// アニメーションを再生するプレファブ(クローン)
    /// <summary>
    /// Set in Load when the level or skill level changed; it makes a VOICE request also play
    /// voice_data.
    /// </summary>
    private bool levelUp;
    private AudioClip voice_data;
    public GameObject paramater;
    
    [Header("AudioData")]
    public AudioClip bgm;                   // 背景音
    public List<SeData> seDataList = new List<SeData>();
    private List<PlaySe> playSe = new List<PlaySe>();
    private FusionMainCardView fusionMainCardView;

    private void OnEnable()
    {
        GameObject go = GameObject.Find("TopFilter");
        go.GetComponent<Image>().enabled = true;
    }

    private void OnDisable()
    {
        SimpleAudioPlayer.Instance.StopDefaultVOICE();
        voice_data = null;
        GameObject go = GameObject.Find("TopFilter");
        go.GetComponent<Image>().enabled = false;
    }

    public override void Load(IModel data)
    {
        temp_model = (FusionProductionModel)data;
        // The result view is moved under TopCanvas and hidden until UserDecided. The model's
        // reference to it is cleared, so this scene is its only holder and destroys it at
        // EndScene.
        fusionMainCardView = temp_model.mainCardView;
        GameObject g = GameObject.Find("TopCanvas");
        fusionMainCardView.transform.SetParent(g.transform,false);
        fusionMainCardView.gameObject.SetActive(false);
        temp_model.mainCardView = null;

        // カメラの取得
        GameObject[] targets = GameObject.FindGameObjectsWithTag("MainCamera");
        // Of all objects tagged MainCamera, only the one named Camera is used; it stays hidden
        // until EndScene turns it back on.
        foreach (var item in targets)
        {
            if (item.name == "Camera")
            {
                camera = item;
                break;
            }
        }
        camera.SetActive(false);

        // 既存のCharaExtendSceneは削除
        GameObject go = GameObject.Find("CharaExtendScene");
        if (go != null)
        {
            Destroy(go);
        }
        
        extend_interface = Utils.Clone(extend_scene);
        extend_interface.SetSceneCallback(EndCallback);
        extend_interface.SetAudioCallback(AudioCallback);

        // カードを生成する場合にはカードの絵を渡し、アイテムを生成する場合にはアイテムの画像を渡す。
        if (temp_model.is_cards)
        {
            // カード素材
            ChildrenAssetLoader lastCard = new ChildrenAssetLoader();
            // One loader object is refilled and submitted for each material card id, and each
            // loaded big-card sprite is added to the clone through AddMaterialCard.
            for (var i = 0; i < temp_model.material_cards_id.Length; i++)
            {
                lastCard.caching = false;
                lastCard.parentName = Utility.GetBigCardsBundlePath(temp_model.material_cards_id[i]);
                lastCard.childrenName = CardPaths.BigCard(temp_model.material_cards_id[i]);
                lastCard.LoadCompCallbackSprite = (Sprite asset) => {
                    extend_interface.AddMaterialCard(asset);
                };
                AssetBundleManager.Instance.LoadAssetStorage(lastCard);
            }
        }
        else
        {
            // アイテム素材
            ChildrenAssetLoader lastCard = new ChildrenAssetLoader();
            lastCard.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
            // All items share one bundle: once it loads, each item id's sprite is taken from it
            // and added in the order of material_items_id.
            lastCard.LoadCompCallbackAssetBundle = (AssetBundleOperation bundle) =>
            {
                for(var i = 0; i < temp_model.material_items_id.Length; i++)
                {
                    extend_interface.AddMaterialIcon(bundle.LoadSprite(CardPaths.CardFusionMaterial(temp_model.material_items_id[i])));
                }
            };
            AssetBundleManager.Instance.LoadAssetStorage(lastCard);
        }

        ChildrenAssetLoader card = new ChildrenAssetLoader();

        // ベースとなるカードを使用
        card.parentName = Utility.GetBigCardsBundlePath(temp_model.main_card_id);
        card.childrenName = CardPaths.BigCard(temp_model.main_card_id);
        card.LoadCompCallbackSprite = (Sprite asset) =>
        {
            extend_interface.SetBaseCard(asset);
        };
        AssetBundleManager.Instance.LoadAssetStorage(card);

        int result = temp_model.success_flag;
        // Play bgm.
        SystemBgmAudioHandler.Instance.StopBgm();
        // The system BGM is stopped first so only this scene's clip plays; EndCallback restores
        // the my-page BGM later.
        SimpleAudioPlayer.Instance.PlayBgm(bgm, 1.0f);

        // 合成前と合成後のレベルが変わっているならばレベルアップとして
        // レベルアップ用合成キャラクター音声をセット
        if (temp_model.fusionedUserCard.Level != temp_model.fusionedLevel
            || temp_model.fusionedUserCard.SkillLevel != temp_model.fusionedSkillLevel)
        {
            // A change in either level or skill level selects the level-up path. For example,
            // Level 10 against fusionedLevel 12 with equal skill levels still qualifies. The voice
            // is requested for the main card's character, and levelUp is set before the clip
            // arrives.
            IntegerUfArrayClass CardMaster = MasterManager.Instanse.CardMaster;
            ChildrenAssetLoader CafVoice1 = new ChildrenAssetLoader();
            string fileName = string.Format("COM_SYS_VOICE_CHA_{0}", CardMaster[temp_model.main_card_id].character);
            // When LoadingDataResources is true, the bundle path is prefixed and the clip is read
            // from FUSION/; otherwise the bare file name and clip name are used.
            CafVoice1.parentName = AssetBundleManager.LoadingDataResources ?
                Utility.GetBundlePath(Utility.PathList.COMMON_CHARACTER_VOICE) + fileName : fileName;
            CafVoice1.childrenName = AssetBundleManager.LoadingDataResources ? "FUSION/CAR_FUSION_1" : "CAR_FUSION_1";
            CafVoice1.LoadCompCallbackAudio = (AudioClip asset) =>
            {
                voice_data = asset;
            };
            AssetBundleManager.Instance.LoadAssetStorage(CafVoice1);

            levelUp = true;
        }

        extend_interface.Play((ExtendInterface.SuccessFlag)result);
    }

    public void Update()
    {
        //最初の画面をタッチされたら即終了
        if (Input.touchCount > 0)
        {
            // Only the Began phase of the first touch counts, so holding a finger does not repeat
            // pushes; once RemoveScene nulls extend_interface, touches are ignored.
            if (Input.GetTouch(0).phase == TouchPhase.Began && extend_interface != null)
            {
                extend_interface.UsePush();
            }
        }
    }

    /// <summary>
    /// ExtendScene再生終了通知受信用コールバック
    /// </summary>
    /// <param name="callParam"></param>
    private void EndCallback(ExtendInterface.SceneParam callParam)
    {
        // UserDecided places the result view at y -1110 with unit scale, shows it and fills it
        // with the fused card, its levels and the material kind.
        if (callParam == ExtendInterface.SceneParam.UserDecided)
        {
            //合成結果Viewの場所を調整する。
            var rctrans = fusionMainCardView.GetComponent<RectTransform>();
            var anchoredPosition = rctrans.anchoredPosition;
            anchoredPosition.y = -1110;
            rctrans.anchoredPosition = anchoredPosition;
            rctrans.localScale = new Vector3(1f, 1f, 1f);

            fusionMainCardView.gameObject.SetActive(true);
            fusionMainCardView.Display(temp_model.fusionedUserCard, temp_model.fusionedLevel, temp_model.fusionedSkillLevel, temp_model.is_cards);
        }
        // 終了処理
        if (callParam == ExtendInterface.SceneParam.EndScene)
        {
            // EndScene undoes Load: the camera comes back, the animation is hidden, the selections
            // in the shared FusionModel are emptied, the my-page BGM returns and the result view
            // is destroyed.
            camera.SetActive(true);
            extend_interface.gameObject.SetActive(false);
            temp_model.model.CardsSelected.Clear();
            temp_model.model.CardsSelectedItem.Clear();
            SystemBgmAudioHandler.Instance.PlayBgm(SystemBgmAudioHandler.Sfx.MYPAGE);
            Destroy(fusionMainCardView.gameObject);
            fusionMainCardView = null;
            // The cleanup coroutine runs on UISceneManager, so it does not depend on this
            // component staying active after BackLocal leaves the scene.
            UISceneManager.Instance.StartCoroutine(RemoveScene());
            UISceneManager.Instance.BackLocal(1, temp_model.model, true);
        }
    }

    /// <summary>
    /// ExtendScene再生終了後の記録消去
    /// </summary>
    private IEnumerator RemoveScene()
    {
        // Waiting one frame keeps the clone alive until the callback it is running has returned;
        // the null check turns a second run into a no-op.
        yield return null;
        if (extend_interface != null)
        {
            extend_interface.RemoveReference();
            Destroy(extend_interface.gameObject);
            extend_interface = null;
            Resources.UnloadUnusedAssets();
        }
        yield break;
    }

    /// <summary>
    /// ExtendSceneからの音声・効果音再生コールバック
    /// </summary>
    /// <param name="audioParam">再生する音声・効果音のパラメータ</param>
    /// <param name="playParam">再生方法</param>
    private void AudioCallback(CharaExtend.ExtendInterface.AudioParam audioParam, CharaExtend.ExtendInterface.PlayParam playParam)
    {
        // Requests with no SeData entry are only logged; the level-up voice also depends on this
        // lookup, so VOICE needs an entry too.
        SeData seData = seDataList.Find(data => data.audioParam == audioParam);
        if (seData != null)
        {
            // The level-up voice plays in addition to the VOICE entry's own clip handled below;
            // voice_data holds whatever had loaded by this point.
            if (audioParam == CharaExtend.ExtendInterface.AudioParam.VOICE && levelUp == true)
            {
                SimpleAudioPlayer.Instance.StopDefaultVOICE();
                SimpleAudioPlayer.Instance.PlayVoiceOneShot(voice_data, 1);
            }
            if (playParam == CharaExtend.ExtendInterface.PlayParam.PlayLoop)
            {
                Debug.Log(string.Format("Audio call [PlayLoop]: {0}", audioParam));
                SimpleAudioSource audio = SimpleAudioPlayer.Instance.PlaySeLoop(seData.clip, 1);
                if (audio != null)
                {
                    PlaySe temp = new PlaySe();
                    temp.audioParam = audioParam;
                    temp.loopAudioSource = audio;
                    // Only sources actually returned are recorded; several loops for one
                    // audioParam can coexist and are all stopped together.
                    playSe.Add(temp);
                }
            }
            else if (playParam == CharaExtend.ExtendInterface.PlayParam.PlayOnce)
            {
                Debug.Log(string.Format("Audio call [PlayOnce]: {0}", audioParam));
                SimpleAudioPlayer.Instance.PlaySeOneShot(seData.clip, 1);
            }
            else if (playParam == CharaExtend.ExtendInterface.PlayParam.Stop)
            {
                // Every record for this audioParam is stopped and removed; a failing Stop is
                // swallowed so that the record is still dropped.
                playSe.RemoveAll(data => 
                {
                    if (data.audioParam == audioParam)
                    {
                        try
                        {
                            data.loopAudioSource.Stop(true, true); // 巻き戻して、即時停止する
                        }
                        catch (Exception)
                        {
                            // ignore.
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
