/*
 * Plays the tutorial fusion production sequence. The model captures the main card id, the material
 * card or item ids and the result data, and it is read by Load. Load moves the result card view
 * under TopCanvas, hides the main camera, clones the extend interface, queues sprite loads for the
 * base card and the materials, and starts playback. After that, the cloned interface drives the
 * scene through two callbacks: EndCallback shows the result card and later applies the tutorial
 * results before returning to Fusion, and AudioCallback maps audio params to clips and tracks
 * looping sources. Update forwards touches as pushes, and the callbacks rely on fields that Load
 * sets.
 */
using AssetBundles;
using Audio;
using CharaExtend;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
    /// <summary>
    /// Holds the data the production scene needs from the fusion screen. The material ids are
    /// copied into new int arrays at construction, so clearing the FusionModel's selection lists
    /// later does not change what Load reads.
    /// </summary>
    public class TutorialFusionProductionModel : Model
    {
        public FusionModel model;
        public UserCardModel fusionedUserCard;
        public TutorialFusionMainCardView mainCardView;
        public int main_card_id;
        public int[] material_cards_id;
        public int[] material_items_id;
        public int fusionedLevel;
        public int fusionedSkillLevel;
        public int success_flag;
        /// <summary>
        /// Chooses which of the two id arrays the constructor fills; the other array stays null.
        /// </summary>
        public bool is_cards = true;

        /// <summary>
        /// Sets only the fusion model; the view, the ids and the result fields keep their defaults.
        /// </summary>
        public TutorialFusionProductionModel(FusionModel data) : base()
        {
            model = data;
        }

        public TutorialFusionProductionModel(
                FusionModel model,
                UserCardModel fusionedUserCard,
                TutorialFusionMainCardView mainCardView,
                int main_card_id,
                int fusionedLevel,
                int fusionedSkillLevel,
                int success_flag,
                bool is_cards
        )
        {
            this.model = model;
            this.fusionedUserCard = fusionedUserCard;
            this.mainCardView = mainCardView;
            this.main_card_id = main_card_id;
            this.fusionedLevel = fusionedLevel;
            this.fusionedSkillLevel = fusionedSkillLevel;
            this.success_flag = success_flag;
            this.is_cards = is_cards;

            // Example: if CardsSelected holds three cards, material_cards_id gets their three
            // CardId values in list order and material_items_id stays null.
            if (is_cards)
            {
                material_cards_id = new int[model.CardsSelected.Count];
                for (int i = 0; i < model.CardsSelected.Count; i++)
                {
                    material_cards_id[i] = model.CardsSelected[i].CardId;
                }
            }
            else
            {
                material_items_id = new int[model.CardsSelectedItem.Count];
                for (int i = 0; i < model.CardsSelectedItem.Count; i++)
                {
                    material_items_id[i] = model.CardsSelectedItem[i].Id;
                }
            }
        }
    }

    public class TutorialFusionProductionScene : TutorialUIScene
    {
        /// <summary>
        /// Pairs an audio param raised by the interface with the clip to play for it. Entries come
        /// from seDataList, and AudioCallback searches them.
        /// </summary>
        [Serializable]
        public class SeData
        {
            public ExtendInterface.AudioParam audioParam;
            public AudioClip clip;
        }

        /// <summary>
        /// Records a looping source started for a param, so that a later Stop for the same param
        /// can find and stop it.
        /// </summary>
        public class PlaySe
        {
            [HideInInspector]
            public ExtendInterface.AudioParam audioParam;
            [HideInInspector]
            public SimpleAudioSource loopAudioSource;
        }

        /// <summary>
        /// Set by Load, then read again by EndCallback and by the material-loading lambdas.
        /// </summary>
        private TutorialFusionProductionModel temp_model;

        public List<SeData> seDataList = new List<SeData>();
        /// <summary>
        /// Holds one entry per successful PlayLoop; a Stop for the same param removes the entry.
        /// </summary>
        private List<PlaySe> playSe = new List<PlaySe>();

        /// <summary>
        /// Holds the first MainCamera-tagged object named "Camera". It is hidden while the
        /// production plays and shown again at EndScene.
        /// </summary>
        private GameObject camera;

        //シーン系
        public ExtendInterface extend_scene;
        /// <summary>
        /// Holds a fresh clone of extend_scene made on each Load; RemoveScene destroys it one frame
        /// after the scene ends.
        /// </summary>
        private ExtendInterface extend_interface;

        public GameObject paramater;

        [Header("AudioData")]
        public AudioClip bgm;

        //カード系
        private TutorialFusionMainCardView fusionMainCardView;

        /// <summary>
        /// Shows the TopFilter image only while this scene is enabled; OnDisable hides it again.
        /// </summary>
        void OnEnable()
        {
            GameObject top_filter = GameObject.Find("TopFilter");
            top_filter.GetComponent<Image>().enabled = true;
        }

        void OnDisable()
        {
            GameObject top_filter = GameObject.Find("TopFilter");
            top_filter.GetComponent<Image>().enabled = false;
        }

        //データ読込み
        public override void Load(IModel data)
        {
            // The cast throws InvalidCastException if the scene is loaded with any other model
            // type.
            temp_model = (TutorialFusionProductionModel)data;

            // ポップアップとして開くので、
            // カードの親をTopCanvasに移す
            fusionMainCardView = temp_model.mainCardView;
            GameObject topCanvas = GameObject.Find("TopCanvas");
            // Passing false keeps the view's local layout values instead of preserving its world
            // position under the new parent.
            fusionMainCardView.transform.SetParent(topCanvas.transform, false);
            fusionMainCardView.gameObject.SetActive(false);

            // After this line fusionMainCardView is the scene's only handle to the view, and that
            // view is destroyed at EndScene.
            temp_model.mainCardView = null;

            //カメラ取得
            GameObject[] cameras = GameObject.FindGameObjectsWithTag("MainCamera");
            foreach (GameObject cam in cameras)
            {
                if (cam.name == "Camera")
                {
                    camera = cam;
                    break;
                }
            }
            // Hides the regular camera while the production's own content is displayed.
            camera.SetActive(false);

            //古いシーンを削除
            GameObject oldScene = GameObject.Find("CharaExtendScene");
            // Removes any object already named CharaExtendScene before the interface is cloned.
            if (oldScene != null)
            {
                Destroy(oldScene);
            }

            //インターフェース読み込み
            extend_interface =
                Utils.Clone(this.extend_scene);
            // The callbacks are registered before Play, so scene and audio events are handled from
            // the first frame of playback.
            extend_interface.SetSceneCallback(EndCallback);
            extend_interface.SetAudioCallback(AudioCallback);

            //合成されるカード読み込み
            if (temp_model.is_cards)
            {
                // The same loader object is reconfigured with a new bundle, child name and
                // callback for each material id, and is then queued again.
                ChildrenAssetLoader materialLoader = new ChildrenAssetLoader();
                for (int i = 0; i < temp_model.material_cards_id.Length; i++)
                {
                    materialLoader.caching = false;
                    materialLoader.parentName = Utility.GetBigCardsBundlePath(temp_model.material_cards_id[i]);
                    materialLoader.childrenName = CardPaths.BigCard(temp_model.material_cards_id[i]);

                    // Each material card sprite that loads is handed to AddMaterialCard.
                    materialLoader.LoadCompCallbackSprite = (Sprite asset) =>
                    {
                        extend_interface.AddMaterialCard(asset);
                    };
                    AssetBundleManager.Instance.LoadAssetStorage(materialLoader);
                }
            }
            else
            {
                // All items share one bundle. Once it loads, a sprite is read from it for every
                // item id and added as a material icon in array order.
                ChildrenAssetLoader materialLoader = new ChildrenAssetLoader();
                materialLoader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
                materialLoader.LoadCompCallbackAssetBundle = (AssetBundleOperation bundle) =>
                {
                    for (int i = 0; i < temp_model.material_items_id.Length; i++)
                    {
                        extend_interface.AddMaterialIcon(bundle.LoadSprite(
                                 CardPaths.CardFusionMaterial(temp_model.material_items_id[i])));
                    }
                };
                AssetBundleManager.Instance.LoadAssetStorage(materialLoader);
            }

            //合成するカードをロード
            ChildrenAssetLoader childrenLoader = new ChildrenAssetLoader();
            childrenLoader.parentName = Utility.GetBigCardsBundlePath(temp_model.main_card_id);
            childrenLoader.childrenName = CardPaths.BigCard(temp_model.main_card_id);
            childrenLoader.LoadCompCallbackSprite = (Sprite asset) =>
            {
                extend_interface.SetBaseCard(asset);
            };
            AssetBundleManager.Instance.LoadAssetStorage(childrenLoader);

            //サウンドの再生
            SystemBgmAudioHandler.Instance.StopBgm();
            SimpleAudioPlayer.Instance.PlayBgm(bgm, 1.0f);

            // Success value 0 is always passed here; temp_model.success_flag is not read in this
            // scene.
            int success = 0;
            extend_interface.Play((ExtendInterface.SuccessFlag)success);
        }

        public void Update()
        {
            // Reacts only to the first touch entering Began, so a finger that is held or moving
            // sends one push. Nothing is sent until Load has created the interface.
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    if (extend_interface != null)
                    {
                        extend_interface.UsePush();
                    }
                }
            }
        }

        //文章消える
        private void EndCallback(ExtendInterface.SceneParam callParam)
        {
            // EndIn: places the result card at y = -1110 at unit scale, shows it, and fills it
            // from the fusion model and the is_cards mode.
            if (callParam == ExtendInterface.SceneParam.EndIn)
            {
                RectTransform rt = fusionMainCardView.GetComponent<RectTransform>();
                Vector2 position = rt.anchoredPosition;
                position.y = -1110f;
                rt.anchoredPosition = position;

                rt.localScale = new Vector3(1, 1, 1);

                fusionMainCardView.gameObject.SetActive(true);
                fusionMainCardView.Display(temp_model.model, temp_model.is_cards);
            }

            // EndScene: applies the tutorial's fusion results, tears down the production and goes
            // back to the Fusion screen.
            if (callParam == ExtendInterface.SceneParam.EndScene)
            {
                camera.SetActive(true);
                TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_CARD_FUSION_1_10);
                // Drops the last entry of the tutorial card list; for example, a list of 5 ids
                // becomes its first 4.
                int[] user_card_list_copy = new int[TutorialBootManager.Instance.tutorial_data.user_card_list.Length - 1];
                for (int i = 0; i < user_card_list_copy.Length; i++)
                {
                    user_card_list_copy[i] = TutorialBootManager.Instance.tutorial_data.user_card_list[i];
                }
                TutorialBootManager.Instance.tutorial_data.user_card_list = user_card_list_copy;

                TutorialData tutorial_data_temp = TutorialBootManager.Instance.tutorial_data;
                // Only party slot 0 takes the after-fusion level, hp, atk, def and spd.
                tutorial_data_temp.party_data[0].status.level = tutorial_data_temp.after_fusion_status.level;
                tutorial_data_temp.party_data[0].status.hp = tutorial_data_temp.after_fusion_status.hp;
                tutorial_data_temp.party_data[0].status.atk = tutorial_data_temp.after_fusion_status.atk;
                tutorial_data_temp.party_data[0].status.def = tutorial_data_temp.after_fusion_status.def;
                tutorial_data_temp.party_data[0].status.spd = tutorial_data_temp.after_fusion_status.spd;

                GameObject topObj = transform.parent.transform.Find("Tutorial Top bar").gameObject;
                UserStatusManager.Instance.TopBarView = topObj.GetComponent<TopBarView>();
                // Reads the coins back from the top bar text, subtracts fusion_money, and writes
                // the result to us_data and to the text. For example, "1500" with fusion_money 300
                // gives 1200.
                int money_temp_ = Convert.ToInt32(UserStatusManager.Instance.TopBarView.coins.text);
                TutorialBootManager.Instance.us_data.money = money_temp_ - tutorial_data_temp.fusion_money;
                UserStatusManager.Instance.TopBarView.coins.text = TutorialBootManager.Instance.us_data.money.ToString();

                extend_interface.gameObject.SetActive(false);

                // Clears both selection lists of the shared FusionModel, which is passed to the
                // Fusion screen below, so that screen opens with nothing selected.
                temp_model.model.CardsSelected.Clear();
                temp_model.model.CardsSelectedItem.Clear();

                SystemBgmAudioHandler.Instance.PlayBgm(SystemBgmAudioHandler.Sfx.MYPAGE);

                Destroy(fusionMainCardView.gameObject);
                fusionMainCardView = null;

                // Starts the coroutine on the manager's component, so removing the interface does
                // not depend on this scene component staying active.
                TutorialUISceneManager.Instance.StartCoroutine(RemoveScene());
                TutorialUISceneManager.Instance.LocalTransition(TutorialUIScene.Id.Fusion, temp_model.model, true);
            }
        }

        private IEnumerator RemoveScene()
        {
            // Waits one frame so the interface is destroyed only after the callback it raised has
            // returned.
            yield return null;
            if (extend_interface != null)
            {
                extend_interface.RemoveReference();
                Destroy(extend_interface.gameObject);
                extend_interface = null;

                // Runs after the clone is destroyed, so assets referenced only by the clone become
                // unreferenced.
                Resources.UnloadUnusedAssets();
            }
        }

        void AudioCallback(ExtendInterface.AudioParam audioParam, ExtendInterface.PlayParam playParam)
        {

            // Takes the first SeData whose param matches. Params with no entry are only logged.
            SeData data = seDataList.Find(delegate (SeData data_)
            {
                return data_.audioParam == audioParam;
            });

            if (data != null)
            {
                if (playParam == ExtendInterface.PlayParam.PlayLoop)
                {
                    Debug.Log(string.Format("Audio call [PlayLoop]: {0}", audioParam));
                    SimpleAudioSource se = SimpleAudioPlayer.Instance.PlaySeLoop(data.clip, 1f);
                    // Only non-null sources are tracked, so a Stop for this param can only reach
                    // loops that actually started.
                    if (se != null)
                    {
                        PlaySe p = new PlaySe();
                        p.audioParam = audioParam;
                        p.loopAudioSource = se;
                        playSe.Add(p);
                    }
                }
                else if (playParam == ExtendInterface.PlayParam.PlayOnce)
                {
                    Debug.Log(string.Format("Audio call [PlayOnce]: {0}", audioParam));
                    SimpleAudioPlayer.Instance.PlaySeOneShot(data.clip, 1f);
                }
                else if (playParam == ExtendInterface.PlayParam.Stop)
                {
                    // Stops and removes every tracked loop for this param. Exceptions from Stop
                    // are swallowed so that the entry is still removed.
                    playSe.RemoveAll(delegate (PlaySe data_)
                    {
                        if (data_.audioParam == audioParam)
                        {
                            try
                            {
                                data_.loopAudioSource.Stop(true, true);
                            }
                            catch (Exception)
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
}
