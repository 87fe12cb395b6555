/*
 * Drives the home screen: it shows the party's card images in the icon slots, changes which card
 * sits in the main slot on a timer or by swipe, and loads the main card's rarity, type and name
 * sprites and tap voices from asset bundles. Dispatch stores the model, and Display fills the
 * icons, news ticker, badges and event buttons from it. Update advances two timers, one for
 * automatic card swaps and one for banner paging. It also polls the present and new-information
 * counts and may jump once to an event scene. Swaps share the iconsBusy counter with the icons'
 * animation-end listeners added in Start, so a new swap waits until icon animations have ended.
 * Turn rotates the main camera in 90 degree steps around four sides.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using System;

using Audio;
using AssetBundles;
using QuavoVio;
using AW_MasterManager;
using AW_GameTimeManager;
using AW_GameInfoManager;

using DG.Tweening;
using DG.Tweening.Core;

public class MainPanelController : Controller<MainModel>, IView<MainModel>
{

    /// <summary>
    /// Holds four entries, one per camera side; SelectCharacter reads both arrays at targetSide
    /// after a turn, and Turn wraps targetSide into 0..3, so each array needs at least four
    /// entries.
    /// </summary>
    private readonly string[] crows = new string[] { "Silver Crow", "Scarlett Rain", "Cyan Pile", "Black Lotus" };
    private readonly string[] rarity = new string[] { "SR", "R", "N", "HN+" };
    private    MainModel model;
    public     PartyIconView[] Icons;
    private GameObject TopBar;
	private GameObject NavBar;
    public CircularText circular_text;
    public GameObject giftCounter;
    public GameObject infoCounter;
    private int modelBusy = 0;
    /// <summary>
    /// Starts at 2, so no swap runs until two icon animations have ended. Each swap sets it back to
    /// 2, and every OnAnimationEnd from any icon lowers it by one, so it can go below zero.
    /// </summary>
    private int iconsBusy = 2;

    public Image rareIcon;
    public Image typeIcon;
    public Image nameIcon;

    /// <summary>
    /// Triggers the automatic main-card swap in Update; every swap path restarts it.
    /// </summary>
    private ELMERIA.Util.DeltaTimer character_timer = new ELMERIA.Util.DeltaTimer();
    /// <summary>
    /// Triggers banner paging in Update; ResetTimer restarts it.
    /// </summary>
    private ELMERIA.Util.DeltaTimer banner_timer = new ELMERIA.Util.DeltaTimer();
    /// <summary>
    /// With three or more cards, true picks Swap12 and false picks Swap13; it flips after every
    /// automatic swap.
    /// </summary>
    private bool change_switch;

    /// <summary>
    /// Every tap in OnTapMainCharacter reuses this one loader, so each tap overwrites its names and
    /// callback before loading.
    /// </summary>
    AssetBundles.ChildrenAssetLoader voiceLoader = new ChildrenAssetLoader();

    public CircularSlideshowBanner banner;
    public GameObject tutorial_main;

    public Transform eventButtonParent;
    public GameObject eventButtonOrigin;
    public List<Sprite> eventButtonImages = new List<Sprite>();

    /// <summary>
    /// Upper bound on event buttons built by CreateEventButton_; event terms past it get no button.
    /// </summary>
    [SerializeField]
    private int EVENT_BUTTON_COUNT_MAX = 4;

    public bool EventFirstShow = false;     //true : Event1回だけイベント画面に遷移させるようにする

    /// <summary>
    /// Holds the last new-information count shown on the badge; Update compares against it each
    /// frame, so the badge is rewritten only when the count changes.
    /// </summary>
    private int infoCount = 0;
	private GameObject news;
	private GameObject news_detail;

#region Party switcher

    /// <summary>
    /// Tap voices are numbered from 1 to this value; Random.Range with int bounds excludes the
    /// upper bound, hence the + 1 where it is used.
    /// </summary>
    [SerializeField]
    private int CAR_TAP_VOICE_MAX = 3;

    /// <summary>
    /// Turn's tween lasts 1 / RotationSpeed seconds, e.g. 2 gives 0.5 s.
    /// </summary>
    public float RotationSpeed = 1f;

    /// <summary>
    /// Accumulates turn steps, is wrapped to 0..3 in Turn, and then indexes crows and rarity.
    /// </summary>
    int targetSide = 0;
    /// <summary>
    /// Holds the running camera tween; Turn kills it before starting another, and it is cleared on
    /// completion.
    /// </summary>
    Tweener turningTweener;
    /// <summary>
    /// Set after a completed turn to this object's rounded y angle divided by 90.
    /// </summary>
    int upSide;

#endregion

#region Unity impl

    private bool activated;

    void Awake()
    {
        activated = false;
    }
	
	void Start ()
    {
        // Each icon's animation end lowers iconsBusy; PartyIconView creates OnAnimationEnd in
        // Awake, which runs before this Start.
        foreach (var icon in Icons)
            icon.OnAnimationEnd.AddListener(() => {
                    --iconsBusy;
                });
        // Loads the main card's labels for whatever card Icons[0] already holds; it returns early
        // if none is set.
        MainCharacterData();

    }

    void OnEnable()
	{
		// Both countdowns restart whenever the panel is enabled, and change_switch is cleared so
		// automatic swapping begins with Swap13.
		character_timer.Set (0.0f, 1.0f, 10.0f, true);
		banner_timer.Set (0.0f, 1.0f, 6.0f, true);
		banner.SetTimer (ref banner_timer);
		change_switch = false;

		// Frees assets no longer referenced when the screen comes up; OnDisable does the same when
		// it goes away.
		Resources.UnloadUnusedAssets ();

        if (Audio.SystemBgmAudioHandler.Instance != null)
            Audio.SystemBgmAudioHandler.Instance.PlayBgm(Audio.SystemBgmAudioHandler.Sfx.MYPAGE);

        // ResetTimer becomes the banner's move callback, so a banner move restarts the banner
        // countdown.
        if (banner != null)
            banner.SetMoveCallback(ResetTimer);

        if (UISceneManager.Instance != null)
            UISceneManager.Instance.NavigationUI(true);
	}

    /// <summary>
    /// On first use, finds the sibling "Top bar" and "Navigation bar" objects under the parent,
    /// caches them and shows them, then redisplays with the stored model. Dispatch with a null
    /// model keeps the previous one, and Display does nothing until one exists.
    /// </summary>
    public void OnLoadComplete()
    {
        if (TopBar == null)
        {

            var t = this.transform.parent.transform.Find("Top bar");
            if (t != null)
            {
                TopBar = t.gameObject;
                if (TopBar != null)
                    TopBar.SetActive(true);
            }

        }
        else
            TopBar.SetActive(true);

        if (NavBar == null)
        {

            var t = this.transform.parent.transform.Find("Navigation bar");
            if (t != null)
            {
                NavBar = t.gameObject;
                if (NavBar != null)
                    NavBar.SetActive(true);
            }

        }
        else
            NavBar.SetActive(true);

        this.Dispatch(this.model);
    }


    /// <summary>
    /// Stops any tap voice still playing so it does not continue after the panel closes.
    /// </summary>
    void OnDisable()
	{
		Resources.UnloadUnusedAssets();
        if (SimpleAudioPlayer.Instance != null)
            SimpleAudioPlayer.Instance.StopDefaultVOICE();
	}

    /// <summary>
    /// true turns one side forward and false one side back. The label callback runs only when the
    /// tween completes, not when it is killed, so labels change only after finished turns.
    /// </summary>
    public void SelectCharacter(bool direction)
    {
        if (direction) Turn(1, () => {
            GameObject.Find("CharNameBkg").GetComponentInChildren<Text>().text = crows[targetSide];
            GameObject.Find("CharImg").GetComponentInChildren<Text>().text = rarity[targetSide];
        });
        else Turn(-1, () => {
            GameObject.Find("CharNameBkg").GetComponentInChildren<Text>().text = crows[targetSide];
            GameObject.Find("CharImg").GetComponentInChildren<Text>().text = rarity[targetSide];
        });
    }

    /// <summary>
    /// Example: from side 3 with direction 1, targetSide becomes 4, the camera aims at 360 degrees,
    /// and targetSide wraps to 0. From side 0 with -1 it aims at -90 and wraps to 3, since ((-1 %
    /// 4) + 4) % 4 = 3. The angle is taken before wrapping, so the target keeps moving the same way
    /// instead of swinging back across 0.
    /// </summary>
    public void Turn(int direction, System.Action onEnd)
    {
        int n = 4;
        targetSide += direction;

        float rotationTarget = targetSide * 90;
        Vector3 target = new Vector3(0, rotationTarget, 0);

        targetSide = ((targetSide % n) + n) % n;
        Debug.Log(targetSide);
       
        // Starting a new turn kills the previous tween, which runs its OnKill normalisation but
        // skips the label callback.
        if (turningTweener != null)
            turningTweener.Kill();
        
         // Folds the camera's y angle with (y % 360 + 360) % 360, mapping -90 to 270 and 450 to
         // 90.
         TweenCallback NormalizeRotation = () =>
        {
            var vet = Camera.main.transform.rotation.eulerAngles;
            vet.y = (vet.y % 360 + 360) % 360;
            Camera.main.transform.rotation = Quaternion.Euler(vet);
        };
        
        // FastBeyond360 lets targets past 360 or below 0, such as 360 or -90, be used as given.
        turningTweener = Camera.main.transform
            .DORotate(target, 1 / RotationSpeed, RotateMode.FastBeyond360)
            .OnComplete(() =>
                {
	                // upSide is computed before the angle is folded, and onEnd runs last.
	                upSide = Mathf.RoundToInt(this.transform.rotation.eulerAngles.y / 90);
	                turningTweener = null;
	                NormalizeRotation();
	                onEnd();
                })
            .OnKill(NormalizeRotation);
    }

    void Update ()
    {
        character_timer.Update(Time.deltaTime);
		banner_timer.Update (Time.deltaTime);
        if (character_timer.IsEnd())
        {
            // 一枚も持ってない時はリターン
			if(this.model == null){ return; }
            // Counts non-zero card ids. Exactly one means no swap, exactly two always exchanges
            // slots 0 and 1, and three or more alternate Swap13 and Swap12. With A,B,C in slots
            // 0..2, the main slot shows C, then B, then A, as long as iconsBusy blocks no swap.
            if (model.card_master_ids.Length > 1)
            {
                // 一体しか持ってない時も切り替えしない
                if (model.card_master_ids.Where((int x) => { return x != 0; }).Count() == 1)
                { }
                else if (model.card_master_ids.Where((int x) => { return x != 0; }).Count() == 2)
                { Swap12(); }
                else if (change_switch)
                { Swap12(); }
                else
                { Swap13(); }
                // The flip and timer reset happen even when Swap returned early because icons were
                // still animating.
                change_switch = (!change_switch);
                character_timer.Reset();
            }
        }

		// When the countdown runs out, the banner moves one step with Navigate(-1) and the
		// countdown restarts.
		if (banner_timer.IsEnd ()) {
			if(banner == null){ return; }
			banner.Navigate (-1);
			ResetTimer ();
		}

		// Polls the user's present count each frame and rewrites the model and badge only when it
		// changes.
		if (this.model != null && UserStatusManager.Instance.PresentCount != this.model.present_count) {
			if (this.model == null) {
				return;
			}
			this.model.present_count = UserStatusManager.Instance.PresentCount;
			this.__setPresentCount();
		}

        // Same polling for the new-information badge.
        if(infoCount != GameInfoManager.Instance.getInfomationNewCount())
        {
            infoCount = GameInfoManager.Instance.getInfomationNewCount();
            this.__setInfoCount();
        }

        // メインホーム時のみ
        if (UISceneManager.Instance.NowScene.Equals(UIScene.Id.Main) && EventFirstShow)
        {
            // 本日の最初の問いあわせで1つ表示
            var dicFirstShow = EventTermManager.Instance.GetFirstShow();
            // Only the first key enumerated from the dictionary is handled, because of the break
            // at the end of the body; eventId is -1 when that key's list is empty.
            foreach(var key in dicFirstShow.Keys)
            {
                var eventId = -1;
                if(dicFirstShow[key].Count > 0)
                    eventId = dicFirstShow[key][0];

                // Keys 1 to 4 open the point, drop, raid and legion event scenes; any other key
                // opens nothing but is still recorded below.
                switch (key)
                {
                    // ドロップイベント
                    case 2:
                        var dropModel = new DropEventTopModel();
                        dropModel.event_id = eventId;
                        UISceneManager.Instance.Transition(UIScene.Id.DropEventTop, dropModel, true);
                        break;

                    // ポイントイベント
                    case 1:
                        var pointModel = new PointEventTopModel();
                        pointModel.event_id = eventId;
                        UISceneManager.Instance.Transition(UIScene.Id.PointEventTop, pointModel, true);
                        break;

                    // レイドイベント
                    case 3:
                        var raidModel = new RaidEventDetailModel();
                        raidModel.event_raid_masters_id = eventId;
                        UISceneManager.Instance.Transition(UIScene.Id.RaidEventDetail, raidModel, true);
                        break;

                    // 同盟戦イベント
                    case 4:
                        var legionModel = new LegionEventDetailModel();
                        legionModel.event_legion_masters_id = eventId;
                        UISceneManager.Instance.Transition(UIScene.Id.LegionEventDetail, legionModel, true);
                        break;
                }

                // Passes back the key and the event id that were handled, including -1 when the
                // list was empty.
                EventTermManager.Instance.setFirstShow(key, eventId);

                break;
            }
        }
    }
#endregion

    /// <summary>
    /// A null argument keeps the previous model, so OnLoadComplete can redisplay without a new one;
    /// Display reads this.model rather than its argument.
    /// </summary>
    public override void Dispatch(MainModel data)
    {
        if (data != null)
            this.model = data;

        UISceneManager.Instance.NavigationUI(true);

        Display(data);
    }

    /// <summary>
    /// Returns without change until a model has been stored. After that it refreshes the icons,
    /// main-card sprites, news, badges, tutorial overlay and event buttons.
    /// </summary>
    public void Display(MainModel data = null)
    {
        if (this.model == null) { return; }

        // Slots beyond the model's card array get -1, which PartyIconView.Display treats as empty
        // and hides; e.g. with two ids and three icons, Icons[2] is hidden.
        for (int i = 0; i < Icons.Length; ++i)
        {
            if (Icons[i] == null)
                continue;
            int card_master_id = -1;
            if (this.model.card_master_ids.Length > i)
            {
                card_master_id = this.model.card_master_ids[i];
            }
            Icons[i].Display(card_master_id);
        }

        // Runs after the loop because it reads the id just stored in Icons[0].
        MainCharacterData();

        var news_area = GameObject.Find("NewsContainer");
        var news_list = GameInfoManager.Instance.getNews();
        if (news_list != null) {
			Utils.DelayedAction(() => { circular_text.Init(news_list); });
		}

        this.__setPresentCount();

        infoCount = GameInfoManager.Instance.getInfomationNewCount();
        this.__setInfoCount();


        // 初回チュートリアル（お知らせ・カメラボタンの箇所の解説）
        if (UserLoginManager.Instance.TutorialMain == 0)
        {
            // The overlay shows only while the main tutorial value is 0; OnTopTutorialMain hides
            // it and stores a new value.
            this.tutorial_main.SetActive(true);
        }

        // Buttons are rebuilt on every Display.
        CreateEventButton_();

        UserStatusManager.Instance.RefreshDisplay();
    }

	/// <summary>
	/// イベントバナー作成
	/// </summary>
    private void CreateEventButton_()
    {
        // 特別開催を除いたイベントで開催期間が今に含まれるものを取得する
		var eventTerms = EventTermManager.Instance.GetAnounceSortData();
        // Types 3 and 4 pass the filter whatever their dates. The order from GetAnounceSortData is
        // kept, so the earliest entries in that order get the limited buttons.
        eventTerms = eventTerms.Where(x =>
                                        // 周年記念と同盟戦は常にボタン表示
                                        (x.event_type_masters_id == 3 || x.event_type_masters_id == 4) ||
                                        CheckEventDateTime_(x.event_open_datetime, x.event_close_datetime)
                                      ).ToList();
        // Existing buttons are removed first, so repeated Display calls do not leave duplicates.
        Utils.CleanChildren(eventButtonParent);
        for (var i = 0; i < eventTerms.Count; i++)
        {
            // ボタン表示数超えたらbreakする
            if (i == EVENT_BUTTON_COUNT_MAX) break;

            var eventTerm = eventTerms[i];

            var open = eventTerm.event_open_datetime;
            var close = eventTerm.event_close_datetime;
            var type = eventTerm.event_type_masters_id;
            var id = eventTerm.masters_id;
            // Sprites are indexed by type - 1, e.g. type 1 uses eventButtonImages[0], so the list
            // needs an entry for every type that reaches here.
            var img = eventButtonImages[type-1];

            // Each button is a clone of eventButtonOrigin under eventButtonParent, initialised
            // with its type, id and sprite.
            var button = Utils.CloneObject(eventButtonOrigin, eventButtonParent, false, false);
            var controller = button.GetComponent<EventButtonController>();
            controller.Init(type, id, img);
        }
    }

	/// <summary>
	/// 日付チェック
	/// </summary>
    private bool CheckEventDateTime_(DateTime open, DateTime close)
    {
        // Uses local time, with open inclusive and close exclusive: for a 10:00 to 12:00 term, a
        // check at 10:00 is true and one at 12:00 is false.
        var dt = DateTime.Now;
        return dt.CompareTo(open) >= 0 && dt.CompareTo(close) < 0;
    }

    /// <summary>
    /// Reads the card in slot 0, looks up its character, attribute and rarity in the card master,
    /// and loads the matching sprites from the "MyPageName" bundle. With no card (id below 1) it
    /// returns and leaves the previous sprites.
    /// </summary>
    public void MainCharacterData()
    {
        int SetcharaId = this.Icons[0].SetCardId;
		if(SetcharaId < 1){ return; }
        int character = (int)MasterManager.Instanse.CardMaster[SetcharaId].character;
        int card_attribute = (int)MasterManager.Instanse.CardMaster[SetcharaId].attribute;
        int card_rarity = (int)MasterManager.Instanse.CardMaster[SetcharaId].rarity;

        ChildrenAssetLoader loader = new ChildrenAssetLoader();
        loader.parentName = "MyPageName";

        loader.LoadCompCallbackAssetBundle = (bundle) => {

            // A value of 0 skips that sprite and leaves the last one in place; otherwise the name
            // is prefix plus number, e.g. rarity 5 loads "mypage_rare_5".
            if (card_rarity != 0)
                rareIcon.sprite = bundle.LoadSprite("mypage_rare_" + card_rarity);

            if (card_attribute != 0)
                typeIcon.sprite = bundle.LoadSprite("mypage_type_" + card_attribute);

            if (character != 0)
                nameIcon.sprite = bundle.LoadSprite("mypage_name_" + character);
        };
        AssetBundleManager.Instance.LoadAssetStorage(loader);
    }

    /// <summary>
    /// Plays one random tap voice for the card in slot 0, first stopping any voice already playing.
    /// </summary>
    public void OnTapMainCharacter()
    {
        int SetcharaId = this.Icons[0].SetCardId;
        if(SetcharaId < 1){ return; }
        int character_id = (int)MasterManager.Instanse.CardMaster[SetcharaId].character;
        int group_id = MasterManager.Instanse.CardMaster[SetcharaId].card_group;
        int rare = (int)MasterManager.Instanse.CardMaster[SetcharaId].rarity;


        Audio.SimpleAudioPlayer.Instance.StopDefaultVOICE();

        // With LoadingDataResources the clip sits under a "TAP/" folder and the bundle path gets a
        // prefix; e.g. voice 2 gives "TAP/CAR_TAP_2" or else "CAR_TAP_2".
        string path = AssetBundleManager.LoadingDataResources ? "TAP/CAR_TAP_{0}" : "CAR_TAP_{0}";

        //レアリティごとに参照元を変え、再生するボイスをランダムで選ぶ
        //レアリティが8の場合(固有ボイス・進化後等)
        if (rare == (int)Utils.Rarity.LE)
        {
            // LE is tested before the >= SR range; its bundle adds "_1" to the card group id, e.g.
            // group 12 gives "UNI_SYS_VOICE_ID_12_1".
            string bundleName = string.Format("UNI_SYS_VOICE_ID_{0}_1", group_id);

            this.voiceLoader.parentName = AssetBundleManager.LoadingDataResources ? Utility.GetBundlePath(Utility.PathList.UNIQUE_CHARACTER_VOICE) + bundleName : bundleName;
            // With the default of 3, Range(1, 4) yields 1, 2 or 3.
            var voice_num = UnityEngine.Random.Range(1, CAR_TAP_VOICE_MAX + 1);
            this.voiceLoader.childrenName = string.Format(path, voice_num);
            this.voiceLoader.LoadCompCallbackAudio = (asset) =>
            {
                var clip = asset;
                Audio.SimpleAudioPlayer.Instance.PlayVoiceOneShot(clip);
            };
            AssetBundleManager.Instance.LoadAssetStorage(this.voiceLoader);
        }        
        //レアリティが5～不屈の場合(SR・R等)
        else if (rare >= (int)Utils.Rarity.SR)
        {
            // SR and above use the card group's bundle without the suffix.
            string bundleName = string.Format("UNI_SYS_VOICE_ID_{0}", group_id);

            this.voiceLoader.parentName = AssetBundleManager.LoadingDataResources ? Utility.GetBundlePath(Utility.PathList.UNIQUE_CHARACTER_VOICE) + bundleName : bundleName;
            var voice_num = UnityEngine.Random.Range(1, CAR_TAP_VOICE_MAX + 1);
            this.voiceLoader.childrenName = string.Format(path, voice_num);
            this.voiceLoader.LoadCompCallbackAudio = (asset) =>
            {
                var clip = asset;
                Audio.SimpleAudioPlayer.Instance.PlayVoiceOneShot(clip);
            };
            AssetBundleManager.Instance.LoadAssetStorage(this.voiceLoader);
        }
        //上記のレアリティに該当しない場合(HN等)
        else
        {
            // Lower rarities use a voice bundle keyed by character id rather than card group.
            string bundleName = string.Format("COM_SYS_VOICE_CHA_{0}", character_id);

            this.voiceLoader.parentName = AssetBundleManager.LoadingDataResources ? Utility.GetBundlePath(Utility.PathList.COMMON_CHARACTER_VOICE) + bundleName : bundleName;
            var voice_num = UnityEngine.Random.Range(1, CAR_TAP_VOICE_MAX + 1);
            this.voiceLoader.childrenName = string.Format(path, voice_num);
            this.voiceLoader.LoadCompCallbackAudio = (asset) =>
            {
                var clip = asset;
                Audio.SimpleAudioPlayer.Instance.PlayVoiceOneShot(clip);
            };
            AssetBundleManager.Instance.LoadAssetStorage(this.voiceLoader);
        }
    }


#region Swapping method

    /// <summary>
    /// Exchanges slots 0 and 1 and restarts the automatic-swap countdown; Swap13 does the same for
    /// slots 0 and 2.
    /// </summary>
    public void Swap12()
    {
        Swap(0, 1);
        character_timer.Reset();
    }
    public void Swap13()
    {
        Swap(0, 2);
        character_timer.Reset();
    }

    /// <summary>
    /// Rotates the displayed cards: with A,B,C in slots 0,1,2 the result is C,A,B, and with two
    /// cards it just exchanges slots 0 and 1. It reads ids from the icons, not the model, and does
    /// nothing with one card or while icons are animating.
    /// </summary>
    public void SwipeRight()
    {
		if (model == null) {
			return;
		}
        // ひとりだけだったら切り替えしない
        if (model.card_master_ids.Where((int x) => { return x != 0; }).Count() == 1)
        { return; }
        // modelBusy is zeroed right before the test, so only iconsBusy can block the swipe.
        modelBusy = 0;
        if (iconsBusy > 0 || modelBusy > 0)
            return;

        // Set to 2 even when three icons are redrawn; each finished icon animation lowers it.
        iconsBusy = 2;

        int tmp_icon_0 = Icons[0].SetCardId;
        int tmp_icon_1 = Icons[1].SetCardId;
        int tmp_icon_2 = Icons[2].SetCardId;
        if (model.card_master_ids.Where((int x) => { return x != 0; }).Count() == 2)
        {
            tmp_icon_0 = Icons[0].SetCardId;
            tmp_icon_1 = Icons[1].SetCardId;
            Icons[0].Display(tmp_icon_1);
            Icons[1].Display(tmp_icon_0);
        }
        else
        {
            Icons[0].Display(tmp_icon_2);
            Icons[1].Display(tmp_icon_0);
            Icons[2].Display(tmp_icon_1);
        }
        character_timer.Reset();
        MainCharacterData();
    }

    /// <summary>
    /// Mirrors SwipeRight: A,B,C becomes B,C,A, with the same two-card exchange and guards.
    /// </summary>
    public void SwipeLeft()
    {
		if (model == null) {
			return;
		}
        // ひとりだけだったら切り替えしない
        if (model.card_master_ids.Where((int x) => { return x != 0; }).Count() == 1)
        { return; }
        modelBusy = 0;
        if (iconsBusy > 0 || modelBusy > 0)
            return;

        iconsBusy = 2;

        int tmp_icon_0 = Icons[0].SetCardId;
        int tmp_icon_1 = Icons[1].SetCardId;
        int tmp_icon_2 = Icons[2].SetCardId;
        if (model.card_master_ids.Where((int x) => { return x != 0; }).Count() == 2)
        {
            tmp_icon_0 = Icons[0].SetCardId;
            tmp_icon_1 = Icons[1].SetCardId;
            Icons[0].Display(tmp_icon_1);
            Icons[1].Display(tmp_icon_0);
        }
        else
        {
            Icons[0].Display(tmp_icon_1);
            Icons[1].Display(tmp_icon_2);
            Icons[2].Display(tmp_icon_0);
        }
        character_timer.Reset();
        MainCharacterData();
    }

    /// <summary>
    /// Exchanges the card ids shown in two slots and reloads the main-card sprites, but is skipped
    /// while iconsBusy is above 0. An empty slot's Display raises no animation end, so then
    /// iconsBusy stays above 0 until other animations end.
    /// </summary>
    private void Swap(int i1, int i2)
    {
        int n = i1 + 1;
        int m = i2 + 1;
        
        Debug.LogFormat("Swap {0} {1}!", i1, i2);
        modelBusy = 0;
        if (iconsBusy > 0 || modelBusy > 0)
            return;

        iconsBusy = 2;
        
        // The first id is saved because Icons[i1].Display overwrites SetCardId immediately.
        int card_id_tmp = Icons[i1].SetCardId;
        Icons[i1].Display(Icons[i2].SetCardId);
        Icons[i2].Display(card_id_tmp);
        MainCharacterData();
    }
#endregion

#region display_methods

    /// <summary>
    /// Shows the "Counter" child only for a non-zero count and caps the text: 42 shows "42" and 150
    /// shows "99+".
    /// </summary>
    private void __setPresentCount()
    {
        if (this.model.present_count != 0)
        {
            this.giftCounter.transform.FindChild("Counter").gameObject.SetActive(true);

            if (this.model.present_count > 99)
            {
                this.giftCounter.GetComponentInChildren<Text>().text = "99+";
            }
            else
            {
                this.giftCounter.GetComponentInChildren<Text>().text = this.model.present_count.ToString();
            }
        }
        else
        {
            this.giftCounter.transform.FindChild("Counter").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the counter only above 0, with no cap.
    /// </summary>
    private void __setInfoCount()
    {
        if (infoCount > 0)
        {
            this.infoCounter.transform.FindChild("Counter").gameObject.SetActive(true);

            this.infoCounter.GetComponentInChildren<Text>().text = infoCount.ToString();
        }
        else
        {
            this.infoCounter.transform.FindChild("Counter").gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Called after each automatic page and as the banner's move callback.
	/// </summary>
	public void ResetTimer() {
		this.banner_timer.Reset ();
	}


    /// <summary>
    /// おしらせバーをタップした時
    /// </summary>
    public void OnTopTutorialMain()
    {
        // Hides the overlay and stores the INFO tutorial step in UserLoginManager.
        this.tutorial_main.SetActive(false);

        UserLoginManager.Instance.TutorialMain = (int)UserLoginManager.TutorialsMain.INFO;
    }

#endregion

}
