/*
 * Drives the tutorial's main page. Dispatch stores the MainModel and finds or clones the top and
 * navigation bars; Display then fills the party icons, news ticker, unread counters and the
 * overlay for the current tutorial step. Update rotates the party icons on a timer through Swap,
 * which reloads the slot-0 character's name, rarity and type sprites. Overlay buttons advance
 * TutorialBootManager steps and lock navigation toggles. The final step runs a name-entry popup
 * loop whose OK path starts RequestProfileChange, two API calls in sequence, before moving to the
 * load scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;
using Audio;
using ELMERIA.Util;
using AssetBundles;
using Utility = AssetBundles.Utility;
using AW_MasterManager;
using QuavoVio;
using AW_GameInfoManager;
using AW_API_PostCreate;

namespace Tutorial
{
    public class TutorialMainPanelController : Controller<MainModel>, IView<MainModel> {
        /// <summary>
        /// Last model passed to Dispatch. Update and Display read card_master_ids from it, so both
        /// depend on Dispatch having run first.
        /// </summary>
        MainModel model;

        /// <summary>
        /// Party slots in display order. Slot 0 is the featured character whose card id
        /// MainCharacterData and OnTapMainCharacter read through SetCardId.
        /// </summary>
        public PartyIconView[] Icons;

        private GameObject TopBar;
        private GameObject NavBar;

        public GameObject topPrefab;
        public GameObject bottomPrefab;

        public CircularText circular_text;
        public GameObject giftCounter, infoCounter;
        int modelBusy = 0;
        /// <summary>
        /// Number of pending icon animation ends. Each icon's OnAnimationEnd decrements it, and
        /// Swap proceeds only once it is zero or below, then sets it back to 2. Starting at 2 means
        /// the first swap waits for two animation ends.
        /// </summary>
        int iconsBusy = 2;
        public Image rareIcon, typeIcon, nameIcon;
        /// <summary>
        /// Decides which slot trades places with slot 0 when three or more cards are present; it is
        /// set back to false on every enable.
        /// </summary>
        bool change_switch;
        bool activated;

        DeltaTimer character_timer = new DeltaTimer();

        /// <summary>
        /// A single loader reused by every tap, so each tap overwrites its names and callback
        /// before issuing the next load request.
        /// </summary>
        ChildrenAssetLoader voiceLoader = new ChildrenAssetLoader();

        public TutorialCircularSlideshowBanner banner;
        
        public GameObject t_object_fusion_1_01;
        public GameObject t_object_fusion_1_02;
        public GameObject t_object_mission_select_1_01;
        public GameObject t_object_mission_select_1_02;
        public GameObject t_object_gasha_1_01;
        public GameObject t_object_gasha_1_01_1;
        public GameObject t_object_end_1_01;

        public DigitalNovelPlayer dnp;

        void Awake()
        {
            activated = false;
        }

        // Use this for initialization
        void Start () {
            // Each icon's animation end counts iconsBusy down, and that count gates Swap.
            foreach (var icon in Icons) {
                icon.OnAnimationEnd.AddListener(() => {
                    iconsBusy--;
                });
            }

            // Loads the slot-0 sprites once at start; Swap reloads them after every rotation.
            MainCharacterData();
        }

        void OnEnable()
        {
            // Re-arms the rotation timer that Update polls, each time the page becomes active.
            character_timer.Set(0.0f, 1.0f, 10.0f, true);

            this.change_switch = false;
            SystemBgmAudioHandler.Instance.PlayBgm(SystemBgmAudioHandler.Sfx.MYPAGE);
        }

        /// <summary>
        /// Looks up a direct child of this object's parent by exact name. A null result is the
        /// callers' cue to clone a prefab instead.
        /// </summary>
        private GameObject FindSiblingObject(string name)
        {
            var t = base.transform.parent.transform.Find(name);
            return t != null ? t.gameObject : null;
        }

        public void OnLoadComplete()
        {
            // Reuses a bar already sitting beside this panel so that re-entering the page does not
            // create a second copy; the prefab is cloned under the parent only when none is found.
            if (this.TopBar == null)
            {
                var objTopBar = FindSiblingObject("Tutorial Top bar");
                if (objTopBar == null)
                {
                    this.TopBar = Utils.CloneObject(topPrefab, base.transform.parent);
                }else
                {
                    this.TopBar = objTopBar;
                }
            }
            if (this.NavBar == null)
            {
                var objNavBar = FindSiblingObject("Tutorial Navigation bar");
                if (objNavBar == null)
                {
                    this.NavBar = Utils.CloneObject(bottomPrefab, base.transform.parent);
                }else
                {
                    this.NavBar = objNavBar;
                }
            }
            this.TopBar.SetActive(true);
            this.NavBar.SetActive(true);

            // Runs Dispatch again with the stored model so Display redraws with the current data.
            Dispatch(this.model);
        }

        void OnDisable()
        {

        }

        int targetSide;
        Tweener turningTweener;
        int upSide = 0;
        public float RotationSpeed = 1;
        /// <summary>
        /// Adds a rotation of direction times 90 degrees about the world Y axis to the main camera
        /// and calls onEnd when it completes. targetSide tracks the intended face modulo 4; C# %
        /// keeps the dividend's sign, so targetSide 0 with direction -1 gives ((-1 % 4) + 4) % 4 =
        /// 3.
        /// </summary>
        public void Turn(int direction, Action onEnd)
        {
            int n = 4;
            targetSide += direction;
            float tar = direction * 90;

            Vector3 r = new Vector3(0, tar, 0);
            targetSide = (targetSide % n + n) % n;
            //debug
            Debug.Log(targetSide);

            //ターン取り消し
            if (turningTweener != null)
                turningTweener.Kill();

            // Wraps the camera's Y angle into 0 to 359, so -90 becomes 270 and 450 becomes 90.
            // Additive turns therefore do not pile up large angles.
            TweenCallback NormalizeRotation = () =>
            {
                var euler = Camera.main.transform.rotation.eulerAngles;
                euler.y = (euler.y % 360 + 360) % 360;
                Camera.main.transform.rotation = Quaternion.Euler(euler);
            };

            // Killing a turn still in progress runs its OnKill handler, so the angle is normalised
            // before this tween adds its rotation onto wherever the old one stopped.
            turningTweener = Camera.main.transform.DORotate(r, 1 / RotationSpeed, RotateMode.WorldAxisAdd)
                .OnComplete(() => {
                    // upSide comes from this component's own Y angle, divided by 90 and rounded to
                    // the nearest face index.
                    upSide = Mathf.RoundToInt(transform.rotation.eulerAngles.y / 90); //離散化
                    turningTweener = null;
                    NormalizeRotation(); //0-359 に正規化
                    onEnd();
                })
                .OnKill(NormalizeRotation); //キルも念の為実行しておく
        }

        // Update is called once per frame
        void Update () {

            //パネルの更新
            character_timer.Update(Time.deltaTime);
            // With one card or none there is nothing to rotate. With exactly two cards, slots 0
            // and 1 always swap. With three or more, the first swap exchanges slots 0 and 2, the
            // next slots 0 and 1, alternating through change_switch.
            if (character_timer.IsEnd() && model.card_master_ids.Length > 1)
            {
                if(change_switch){
                    Swap12();
                }else if(model.card_master_ids.Length == 2){
                    Swap12();
                }else{
                    Swap13();
                }
                this.change_switch = !this.change_switch;

                character_timer.Reset();
            }
        }

        /// <summary>
        /// Entry point from TutorialMainPanelScene.Load. It caches the model, makes sure both bars
        /// exist and are shown, and registers the top bar's TopBarView with UserStatusManager if
        /// none is set. It renders last because Display calls that TopBarView.
        /// </summary>
        public override void Dispatch(MainModel data) {
            this.model = data;
            if (this.TopBar == null)
            {
                var objTopBar = FindSiblingObject("Tutorial Top bar");
                if (objTopBar == null)
                {
                    this.TopBar = Utils.CloneObject(topPrefab, base.transform.parent);
                }else
                {
                    this.TopBar = objTopBar;
                }
            }
            if (this.NavBar == null)
            {
                var objNavBar = FindSiblingObject("Tutorial Navigation bar");
                if (objNavBar == null)
                {
                    this.NavBar = Utils.CloneObject(bottomPrefab, base.transform.parent);
                }else
                {
                    this.NavBar = objNavBar;
                }
            }
            this.TopBar.SetActive(true);
            this.NavBar.SetActive(true);
            if (UserStatusManager.Instance.TopBarView == null)
				UserStatusManager.Instance.TopBarView = this.TopBar.GetComponent<TopBarView>();
            Display(data);
        }

        
        public void Display(MainModel data) {
            var td = TutorialBootManager.Instance.tutorial_data;

            // Slots beyond the model's card count receive -1 instead of a card id.
            for(int i = 0; i < Icons.Length; ++i)
            {
                int card_id = -1;
                if(model.card_master_ids.Length > i)
                {
                    card_id = model.card_master_ids[i];
                }
                Icons[i].Display(card_id);
            }

            //お知らせの更新
            var obj = GameObject.Find("NewsContainer");
            var news_list = td.news_str_list;
            // The news ticker is initialised one second later through Utils.DelayedAction, and
            // only when the tutorial data carries a news list.
            if (news_list != null)
            {
                Utils.DelayedAction(() => {
                    circular_text.Init(news_list);
                }, 1.0f);
            }

            // Each counter's Counter child is shown with its number only when the count is
            // nonzero. Hiding it on zero clears a badge left from an earlier display.
            int newCount = GameInfoManager.Instance.getInfomationNewCount();
            if (newCount > 0) {
                infoCounter.transform.FindChild ("Counter").gameObject.SetActive (true);
                infoCounter.GetComponentInChildren<Text> ().text = newCount.ToString ();
            } else {
                infoCounter.transform.FindChild ("Counter").gameObject.SetActive (false);
            }

            if (data.present_count != 0) {
                giftCounter.transform.FindChild ("Counter").gameObject.SetActive (true);
                giftCounter.GetComponentInChildren<Text> ().text = data.present_count.ToString ();
            } else {
                giftCounter.transform.FindChild ("Counter").gameObject.SetActive (false);
            }

            UserStatusManager.Instance.TopBarView.Display(TutorialBootManager.Instance.us_data, TutorialBootManager.Instance.s_data);

            // Shows the guide overlay for the current tutorial step. Any step other than these
            // four leaves every overlay as it was.
            if (TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_CARD_FUSION_1_02)
            {
                t_object_fusion_1_01.SetActive(true);
                t_object_mission_select_1_01.SetActive(false);
            }
            else if (TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_MISSION_SELECT_1_02)
            {
                t_object_fusion_1_01.SetActive(false);
                t_object_mission_select_1_01.SetActive(true);
            }
            else if (TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_GASHA_1_02)
            {
                t_object_fusion_1_01.SetActive(false);
                t_object_mission_select_1_01.SetActive(false);
                t_object_gasha_1_01.SetActive(true);
            }
            else if (TutorialBootManager.Instance.TutorialSteps == (int)TutorialBootManager.TutorialStep.TS_GASHA_1_07)
            {
                t_object_fusion_1_01.SetActive(false);
                t_object_mission_select_1_01.SetActive(false);
                t_object_gasha_1_01.SetActive(false);
                t_object_gasha_1_01_1.SetActive(false);
                t_object_end_1_01.SetActive(true);
            }
        }

        /// <summary>
        /// Reads the slot-0 card's character, attribute and rarity from CardMaster. It then loads
        /// the mypage_rare_, mypage_type_ and mypage_name_ sprites from the MyPageName bundle,
        /// assigning them in the load callback rather than on return. A sprite is replaced only
        /// when its value is nonzero, so a zero keeps the previous image.
        /// </summary>
        public void MainCharacterData()
        {
            int cardId = Icons[0].SetCardId;
            int character = MasterManager.Instanse.CardMaster[cardId].character;
            int card_attribute = MasterManager.Instanse.CardMaster[cardId].attribute;
            int card_rarity = MasterManager.Instanse.CardMaster[cardId].rarity;

            // マイページの文字、文字用アセットバンドルの親名の取得
            ChildrenAssetLoader rarityLoader = new ChildrenAssetLoader();
            rarityLoader.parentName = ("MyPageName");
            rarityLoader.LoadCompCallbackAssetBundle = (bundle) => {
                if (card_rarity != 0) {
                    rareIcon.sprite = bundle.LoadSprite ("mypage_rare_" + card_rarity);
                }
                if (card_attribute != 0) {
                    typeIcon.sprite = bundle.LoadSprite ("mypage_type_" + card_attribute);
                }
                if (character != 0) {
                    nameIcon.sprite = bundle.LoadSprite ("mypage_name_" + character);
                }
            };
            AssetBundleManager.Instance.LoadAssetStorage(rarityLoader);
        }

        public void OnTapMainCharacter()
        {
            // Plays a random tap voice for the slot-0 card, after stopping any default voice
            // already playing.
            int cardId = Icons[0].SetCardId;
            int id = MasterManager.Instanse.CardMaster[cardId].character;    //「キャラクターID 」ではない
            var card_group = MasterManager.Instanse.CardMaster[cardId].card_group;  //こっちが名前かぶった別キャラ対応の「キャラクターID」
            var rarity = MasterManager.Instanse.CardMaster[cardId].rarity;
            SimpleAudioPlayer.Instance.StopDefaultVOICE();
            // Rarity 8 is tested first and loads the unique-voice bundle keyed by card_group with
            // suffix _1. Rarity 5 and above loads the unique bundle without the suffix, and lower
            // rarities load the common bundle keyed by character. When LoadingDataResources is
            // set, the bundle path prefix for that voice kind is prepended to the name.
            if (rarity == 8) { //プロトタイプ (Rarity.PROTOTYPE)
                string voiceAssetBundleName = string.Format("UNI_SYS_VOICE_ID_{0}_1", card_group);
                voiceLoader.parentName = AssetBundleManager.LoadingDataResources ? (Utility.GetBundlePath(Utility.PathList.UNIQUE_CHARACTER_VOICE) + voiceAssetBundleName) : voiceAssetBundleName;
                // Random.value lies in 0 to 1 inclusive, so doubling, truncating and adding 1
                // picks CAR_TAP_1 or CAR_TAP_2: 0.7 gives 1.4, then 1, then 2. Only a value of
                // exactly 1 gives 3.
                var tapRand = UnityEngine.Random.value*2;
                var tapRand2 = (int)tapRand +1;
                voiceLoader.childrenName = string.Format("TAP/CAR_TAP_{0}", tapRand2);

                voiceLoader.LoadCompCallbackAudio = (asset) => 
                {  
                    SimpleAudioPlayer.Instance.PlayVoiceOneShot(asset, 1);
                };
                AssetBundleManager.Instance.LoadAssetStorage(voiceLoader);
            } else if (rarity >= 5) { //ユニークカード以上 (Rarity.UNIQUE)
                string voiceAssetBundleName = string.Format("UNI_SYS_VOICE_ID_{0}", card_group);
                voiceLoader.parentName = AssetBundleManager.LoadingDataResources ? (Utility.GetBundlePath(Utility.PathList.UNIQUE_CHARACTER_VOICE) + voiceAssetBundleName) : voiceAssetBundleName;
                var tapRand = UnityEngine.Random.value*2;
                var tapRand2 = (int)tapRand +1;
                voiceLoader.childrenName = string.Format("TAP/CAR_TAP_{0}", tapRand2);

                voiceLoader.LoadCompCallbackAudio = (asset) => 
                {
                    SimpleAudioPlayer.Instance.PlayVoiceOneShot(asset, 1);
                };
                AssetBundleManager.Instance.LoadAssetStorage(voiceLoader);
            } else { //他 (Rarity.SS_RARITY)
                string voiceAssetBundleName = string.Format("COM_SYS_VOICE_CHA_{0}", id);
                voiceLoader.parentName = AssetBundleManager.LoadingDataResources ? (Utility.GetBundlePath(Utility.PathList.COMMON_CHARACTER_VOICE) + voiceAssetBundleName) : voiceAssetBundleName;
                var tapRand = UnityEngine.Random.value*2;
                var tapRand2 = (int)tapRand +1;
                voiceLoader.childrenName = string.Format("TAP/CAR_TAP_{0}", tapRand2);
                voiceLoader.LoadCompCallbackAudio = (asset) => 
                {
                    SimpleAudioPlayer.Instance.PlayVoiceOneShot(asset, 1);
                };

                AssetBundleManager.Instance.LoadAssetStorage(voiceLoader);
            }
        }

        //1と2の入れ変え
        public void Swap12()
        {
            // Swaps slots 0 and 1 and restarts the rotation timer.
            Swap(0, 1);
            this.character_timer.Reset();
        }
        //1と3の入れ変え
        public void Swap13()
        {
            // Swaps slots 0 and 2 and restarts the rotation timer.
            Swap(0, 2);
            this.character_timer.Reset();
        }

        private void Swap(int i1, int i2)
        {
            // Exchanges the card ids shown in two 0-based icon slots. Afterwards the slot-0
            // sprites are reloaded, since the main character may have changed.
            int c1 = i1 + 1;
            int c2 = i2 + 1;
            Debug.LogFormat("Swap {0} {1}!", i1, i2);

            modelBusy = 0;
            // Refuses while icon animations are still pending, so a swap never starts before the
            // previous redraws have finished animating.
            if (iconsBusy > 0 || modelBusy > 0)
                return;

            // Set to 2 for the two icons redrawn below; their OnAnimationEnd callbacks count it
            // back down.
            iconsBusy = 2;

            int temp = Icons[i1].SetCardId;
            Icons[i1].Display(Icons[i2].SetCardId);
            Icons[i2].Display(temp);
            
            MainCharacterData();
        }

        public void OnTopTutorialFusion1_01()
        {
            // Passes through TS_CARD_FUSION_1_02 to TS_CARD_FUSION_1_03 and switches to the second
            // fusion overlay. It then makes navigation toggles Button 1, 3, 4, 5 and 6
            // non-interactive, leaving Button 2 unchanged.
            TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_CARD_FUSION_1_02);
            t_object_fusion_1_01.SetActive(false);
            t_object_fusion_1_02.SetActive(true);
			// NavBar must already exist, which Dispatch or OnLoadComplete ensures. The toggles are
			// found by child name under its GameObject child.
			var main_gameobj = NavBar.transform.FindChild("GameObject").gameObject;
            var main_0 = main_gameobj.transform.FindChild("Button 1").gameObject.GetComponent<Toggle>();
            var main_1 = main_gameobj.transform.FindChild("Button 3").gameObject.GetComponent<Toggle>();
            var main_2 = main_gameobj.transform.FindChild("Button 4").gameObject.GetComponent<Toggle>();
            var main_3 = main_gameobj.transform.FindChild("Button 5").gameObject.GetComponent<Toggle>();
            var main_4 = main_gameobj.transform.FindChild("Button 6").gameObject.GetComponent<Toggle>();
			main_0.interactable = false;
			main_1.interactable = false;
			main_2.interactable = false;
			main_3.interactable = false;
			main_4.interactable = false;
            TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_CARD_FUSION_1_03);
        }
        public void OnTopTutorialMissonSelect1_01()
        {
            // Plays the OK sound, then sets TS_MISSION_SELECT_1_02 and at once
            // TS_MISSION_SELECT_1_03. It hides the fusion overlays and the first mission overlay
            // and shows the second. Navigation toggles are left untouched here.
            SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
            TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_MISSION_SELECT_1_02);
            t_object_fusion_1_01.SetActive(false);
            t_object_fusion_1_02.SetActive(false);
            t_object_mission_select_1_01.SetActive(false);
            t_object_mission_select_1_02.SetActive(true);
            TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_MISSION_SELECT_1_03);
        }
        public void OnTopTutorialGasha1_01()
        {
            // Sets TS_GASHA_1_02 and shows the follow-up gasha overlay. Of the six navigation
            // toggles, only Button 4 stays interactive.
            TutorialBootManager.Instance.SetTutorialStep(TutorialBootManager.TutorialStep.TS_GASHA_1_02);
            t_object_gasha_1_01.SetActive(false);
            t_object_gasha_1_01_1.SetActive(true);
			var main_gameobj = NavBar.transform.FindChild("GameObject").gameObject;
			var main_0 = main_gameobj.transform.FindChild("Button 1").gameObject.GetComponent<Toggle>();
			var main_1 = main_gameobj.transform.FindChild("Button 2").gameObject.GetComponent<Toggle>();
			var main_2 = main_gameobj.transform.FindChild("Button 3").gameObject.GetComponent<Toggle>();
			var main_3 = main_gameobj.transform.FindChild("Button 4").gameObject.GetComponent<Toggle>();
			var main_4 = main_gameobj.transform.FindChild("Button 5").gameObject.GetComponent<Toggle>();
			var main_5 = main_gameobj.transform.FindChild("Button 6").gameObject.GetComponent<Toggle>();
			main_0.interactable = false;
			main_1.interactable = false;
			main_2.interactable = false;
			main_3.interactable = true;
			main_4.interactable = false;
			main_5.interactable = false;
        }

        public void OnTopTutorialTutorialEnd1_02(TutorialUIScene s = null)
        {
            // Removes itself first because the error popups register this method on
            // OnTransitionEnd to reopen the name input after going back. Without the removal it
            // would run again on every later transition; the unused s parameter lets it serve as
            // that listener.
            TutorialUISceneManager.Instance.OnTransitionEnd.RemoveListener(OnTopTutorialTutorialEnd1_02);
            string title = "名前を入力してください";
            PopupModel.TitleLabel titleLabel = PopupModel.TitleLabel.BuyPurchaseMessage;
            string message = string.Empty;
            string info = title;
            var model = new PopupModel(titleLabel, message, info, new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>{
                { 
                    PopupModel.ComponentLabel.OkBt,
                    (controller, payload) => {
                         // Input that is only whitespace counts as empty. Each invalid case
                         // registers its error popup on OnTransitionEnd and then goes back, so the
                         // error opens once the input popup has closed.
                         if(string.IsNullOrEmpty(payload.userInput.Trim()) || payload.userInput.Length == 0)
                         {
                            TutorialUISceneManager.Instance.OnTransitionEnd.AddListener(NameErrorMessage);
                            TutorialUISceneManager.Instance.Back(true);
                         }else if(Utility.IsSurrogate(payload.userInput))
                         {
                        	TutorialUISceneManager.Instance.OnTransitionEnd.AddListener(NameErrorMessageSurrogate);
                            TutorialUISceneManager.Instance.Back(true);
                         }else
                         {
                             // A valid name starts RequestProfileChange as a coroutine hosted on
                             // the scene manager rather than on this component.
                             TutorialUISceneManager.Instance.StartCoroutine (RequestProfileChange(payload));
                         }

                    }
                },

                { 
                    PopupModel.ComponentLabel.CancelBt,
                    (controller, payload) => {
                    }
                }

            });
            
            TutorialUISceneManager.Instance.LocalTransition (TutorialUIScene.Id.PopupInput, model, true);
        }
        //名前が空の場合
        public void NameErrorMessage(TutorialUIScene s)
        {
            // Shown after the back transition for an empty name. It removes itself so it fires
            // only once; its OK queues OnTopTutorialTutorialEnd1_02 and goes back, reopening the
            // name input.
            TutorialUISceneManager.Instance.OnTransitionEnd.RemoveListener(NameErrorMessage);
            string title = "名前を入力してください";
            var titleLabel = PopupModel.TitleLabel.BuyPurchaseMessage;
            string message = title;
            string info = title;
            var model = new PopupModel(titleLabel, message, info, new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>{
            {
                PopupModel.ComponentLabel.OkBt,
                        (controller, payload) => {
                            TutorialUISceneManager.Instance.OnTransitionEnd.AddListener(OnTopTutorialTutorialEnd1_02);
                            TutorialUISceneManager.Instance.Back(true);
                        }
                    },

            });


            TutorialUISceneManager.Instance.LocalTransition(TutorialUIScene.Id.PopupMessage, model, true);

        }
        //サロゲートペアが混じっている場合
        public void NameErrorMessageSurrogate(TutorialUIScene s)
        {
            // Same retry loop as NameErrorMessage, used for a name that Utility.IsSurrogate flags
            // and carrying its own message text.
            TutorialUISceneManager.Instance.OnTransitionEnd.RemoveListener(NameErrorMessageSurrogate);
            string title = "名前を入力してください";
            string message = "無効な文字を検出しました";
            PopupModel.TitleLabel titleLabel = PopupModel.TitleLabel.BuyPurchaseMessage;
            string info = title;
            var model = new PopupModel(titleLabel, info, message, new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>{
                {
                    PopupModel.ComponentLabel.OkBt,
                            (controller, payload) => {
                                TutorialUISceneManager.Instance.OnTransitionEnd.AddListener(OnTopTutorialTutorialEnd1_02);
                                TutorialUISceneManager.Instance.Back(true);
                            }
                        },

                });


            TutorialUISceneManager.Instance.LocalTransition(TutorialUIScene.Id.PopupMessage, model, true);

        }

        //メンテナンス画面
        public void Maintenance()
        {
            // Shows the maintenance popup with the server's message. Closing it passes a
            // BattleLoadModel with err set to 1 into NameChangeEnd, so the load scene receives an
            // error flag instead of the null model sent after a successful name change.
            TutorialUISceneManager.Instance.LocalTransition(TutorialUIScene.Id.MainMaintenance, new MaintenancePopupModel(PopupModel.TitleLabel.Maintenance, APIManager.Instance.MaintenanceMsg, new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>{
                    { 
                        PopupModel.ComponentLabel.CloseBt,
                        (controller, payload) => {
                            BattleLoadModel bm = new BattleLoadModel();
                            bm.err = 1;
                            NameChangeEnd(bm);
                        }
                    },
                    }), true);
        }

        //サーバー接続簡易エラー
        public void ConnectErrorMessage()
        {
            // Used for any API error other than 99. It asks for the name again, reopening the
            // input through the same OnTransitionEnd loop.
            string title = "再度名前を入力してください";
            PopupModel.TitleLabel titleLabel = PopupModel.TitleLabel.BuyPurchaseMessage;
            string message = title;
            string info = title;
            var model = new PopupModel(titleLabel, message, info, new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>{

                {
                    PopupModel.ComponentLabel.OkBt,
                            (controller, payload) => {
                        		TutorialUISceneManager.Instance.OnTransitionEnd.AddListener(OnTopTutorialTutorialEnd1_02);
                                TutorialUISceneManager.Instance.Back(true);
                            }
                        },

                });

            TutorialUISceneManager.Instance.LocalTransition(TutorialUIScene.Id.PopupMessage, model, true);
        }

        //API通信を行いポップアップを返す
        IEnumerator RequestProfileChange(PopupModel.Payload payload)
        {
            // Sends the entered name through PROFILE_CHANGE, then UPDATE_TUTORIAL_STEP with step
            // 9999. Each call is queued by CallStack, started by CallRun and polled once per frame
            // until isFinish. For either call, an isErr of 0 continues, 99 shows Maintenance, and
            // any other value shows ConnectErrorMessage and ends the coroutine. The step update is
            // sent only after the profile change succeeds.
            model.load_flg = false;
            int id = -1;
            int id2 = -1;
            int userId = UserLoginManager.Instance.UserId;
            string uuId = UserLoginManager.Instance.UUid;

            APIManager.Instance.init(false);
            var postData = PostCreate.PostProfileChange(userId, uuId, payload.userInput, string.Empty);
            id = APIManager.Instance.CallStack(APIDefine.API_IDS.PROFILE_CHANGE, postData, null);
            APIManager.Instance.CallRun(null, true, true);
            // メンテナンスがかかったら帰る
            while (!APIManager.Instance.isFinish())
            {
                yield return null;
            }
            model.err = 0;
            int apiErr = APIManager.Instance.isErr(id);
            if (apiErr == 0)
            {
            }
            else if (apiErr == 99)
            {
                Maintenance();
                yield break;
            }
            else
            {
                ConnectErrorMessage();
                yield break;
            }

            // Reinitialises the API manager and clears the post data before queuing the step
            // update as a fresh call.
            APIManager.Instance.init(false);
            postData.Clear();
            postData = PostCreate.PostUpdateTutorialStep(userId, uuId, 9999);
            id2 = APIManager.Instance.CallStack(APIDefine.API_IDS.UPDATE_TUTORIAL_STEP, postData, null);

            APIManager.Instance.CallRun(null, true, true);

            // メンテナンスがかかったら帰る
            while (!APIManager.Instance.isFinish())
            {
                yield return null;
            }
            apiErr = APIManager.Instance.isErr(id2);
            if (apiErr == 0)
            {
                // Only after both calls succeed is the tutorial_step_9999 event tracked and the
                // load scene opened.
                AdjustManager.Track(AdjustManager.EVENT_TYPE.tutorial_step_9999);
                NameChangeEnd();
                yield break;
            }
            else if (apiErr == 99)
            {
                Maintenance();
                yield break;
            }
            else
            {
                ConnectErrorMessage();
                yield break;
            }

        }

        /// <summary>
        /// Moves to MainLoad, passing null on success or the error-flagged model from Maintenance.
        /// </summary>
        private void NameChangeEnd(BattleLoadModel model = null)
        {
            //一回戻る
            TutorialUISceneManager.instance.LocalTransition(TutorialUIScene.Id.MainLoad, model, true);
        }
    }
}
