/*
 * UIScene is the base of each screen. The scene manager asks it to fetch data with RequestScene,
 * whose default marks loading done at once, while screens that call the server end by calling
 * OnLoadComplete. OnLoadComplete checks, in order, a pending master update, a takeover id
 * mismatch, maintenance (err 99) and any other model error. For the first that holds it registers
 * one handler on UISceneManager.OnTransitionEnd, which removes itself and opens a popup leading
 * back to Splash. UISceneMaker loads each listed screen's prefab through AssetBundleManager on
 * first request and caches the inactive instance until unloaded.
 */
using DG.Tweening;
using UnityEngine;
using System;
using System.Collections.Generic;
using AssetBundles;
using QuavoVio;

public class UIScene : MonoBehaviour
{
    /// <summary>
    /// Raised by the base RequestScene and by OnLoadComplete; nothing in this class lowers it, so
    /// only the public setter returns it to false.
    /// </summary>
    private bool loadCompleteFlag = false;
    public Model model = null;
    /// <summary>
    /// True once OnLoadComplete has routed to a popup and false only when the model came back with
    /// err 0; with a null model and no update or takeover condition it keeps its earlier value.
    /// </summary>
    public bool is_connect_error = false;

    public string ID = string.Empty;

    /// <summary>
    /// Members carry explicit numbers that are not in declaration order, so a new member needs a
    /// number no other member uses; Unity stores serialized enum fields by number, so renumbering
    /// changes what saved scenes and prefabs point to.
    /// </summary>
    [System.Serializable]
    public enum Id
    {
        None = -1,
        Main = 0,
        MainQuestSelection = 1,
        ChapterDetailsPopup = 2,
        QuestConfirmation = 3,
        MainCharSelection = 4,
        SubCharSelection = 5,
        PresentBox = 6,
        PresentBoxPopup = 56,
        CharacterCustomize = 7,
        CharacterCustomizeSuggest = 63,
        AddArmor = 8,
        AddArmorSelectCardSell = 9,
        PartyFormation = 10,
        PartyFormationMain = 11,
        NewsListPopup = 12,
        NewsDescriptionPopup = 13,
        Shop = 14,
        Gacha = 15,
        ShopBuyItem = 16,
        AddArmorPushLimits = 17,
        AddArmorPushLimitsPopup = 18,
        AddArmorFusion = 19,
        AddArmorFusionSelectCard = 20,
        Friend = 21,
        Splash = 22,
        Fusion = 23,
        CardUpgrade = 24,
        CardUpgradeSelectBase = 49,
        FriendSelect = 25,
        Album = 26,
        AlbumCardOverview = 64,
        AlbumCardDetails = 27,
        News = 28,
        Menu = 29,
        Settings = 30,
        NewsDetails = 31,
        FusionSelectBase = 32,
        PushLimitsSelectCard = 33,
        PushLimitsSelectMaterial = 34,
        Help = 35,
        GenericPopup = 36,
        PopupMessage = 50,
        PopupAlertMessage = 51,
        PopupInput = 52,
        PopupMessageQuestion = 53,
        PopupInputQuestion = 54,
        PopupSelectItem = 62,
        PopupSpecsDialog = 59,
        PopupMessageClose = 84,
        GachaOverview = 37,
        LoginBonus = 38,
        ComebackBonus = 39,
        GachaHistory = 40,
        PushLimits = 41,
        Loading = 42,
        AddArmorMake = 43,
        AddArmorMakePopup = 55,
        AddArmorPopup = 58,
        ItemTop = 44,
        ItemOverview = 45,
        Maintenance = 46,
        Download = 47,
        DropEventTop = 48,
        QuestDetails = 57,
        ShopDisclaimers = 60,
        ItemSellConfirm = 61,
        ItemSell = 65,
        ScenarioSelection = 66,
        Scenario = 67,
        Market = 68,
        MarketItem = 69,
        Profile = 70,
        Takeover = 71,
        TakeoverSetting = 99,
        CharacterDetails = 72,
        FriendOutgoingOverview = 73,
        UserSearchResult = 74,
        FriendOverview = 75,
        FriendIncomingOverview = 76,
        PartySell = 77,
        CardOverview = 78,
        AddArmorOverview = 79,
        CardUpgradeSelectMaterial = 80,
        AddArmorDetails = 81,
        AddArmorMakeDetails = 82,
        PopupUsePolicy = 83,
        PointEventTop = 85,
        PointEventRankingReward = 101,
        PointEventReachReward = 102,
        RaidEventTop = 86,
        RaidEventDetail = 88,
        RaidEventResult = 89,
        RaidEventBossAppearance = 90,
        RaidEventHistory = 91,
        RaidEventMissonConf = 92,
        LegionEventTop = 87,
        LegionEventLegionSelect = 93,
        LegionEventPlayerSelect = 94,
        LegionEventBattleConf = 95,
        LegionEventDetail = 96,
        LegionEventReward = 97,
        LegionEventSelectConf = 98,
        LegionEventBattleResult = 135,
        ShopBuyItemConf = 100,
        CharacterSortPopup = 103,
        AddArmorSort = 104,
        PartyFormationRecommended = 105,
        AddArmorSelect = 106,
        AddArmorFusionSelectMaterial = 107,
        AddArmorFusionResult = 108,
        AddArmorPushLimitsSelectCard = 109,
        PopupAbility = 110,
        GachaProduction = 111,
        GachaResult = 112,
        GachaResult10 = 113,
        FusionProduction = 114,
        CardUpgradeProduction = 115,
        PushLimitsProduction = 116,
        Connect = 117,
        FusionSelectMaterial = 118,
        PopupFirstAttention = 119,
        PopupFirstPolicyConf = 120,
        PopupAgeConf = 121,
        PopupAgeConfResult = 122,
        PopupParentConsentConf = 123,
        BattleLoad = 124,
        FusionSelectMaterialItem = 125,
        ItemUseConf = 126,
        MultipleSubSelection = 127,
        ItemUseReslt = 128,
        MarketSelectValue = 129,
        MarketExchangeFinish = 130,
        TakeOverSettingFinish = 131,
        TakeOverConf = 132,
        TutorialLoading = 133,
        DownLoadTutorial = 134,
        Task = 136

    };
    /// <summary>
    /// 0 is Main, not None, so a scene whose id is never set reads as Main.
    /// </summary>
    public Id id = 0;

    /// <summary>
    /// Invoked by the base BeforeTransition; an override that does not call the base skips these
    /// listeners.
    /// </summary>
    public UnityEngine.Events.UnityEvent onBeforeTransitionComplete;

    public string option;

    public bool Overlay = false;

    /// <summary>
    /// Empty by default; screens override it to fill their UI from the data they were given.
    /// </summary>
    public virtual void Load(IModel data)
    {
    }

    public bool LoadCompleteFlag
    { 
        get { return loadCompleteFlag; }
        set { loadCompleteFlag = value; }
    }
    public virtual void BeforeTransition()
    {
        onBeforeTransitionComplete.Invoke();
    }

    public virtual void OnBack(IModel data)
    {

    }

    /// <summary>
    /// With nothing to fetch, the base marks the load done at once; an override that calls the
    /// server calls OnLoadComplete when the answer arrives instead, as UISceneNews does after its
    /// news request.
    /// </summary>
    public	virtual void RequestScene(IModel data)
    {
        LoadCompleteFlag = true;
    }
    /// <summary>
    /// The checks run in order and the first that holds wins: an update popup outranks a takeover
    /// mismatch, which outranks model errors. Each handler is added to OnTransitionEnd rather than
    /// called now, so its popup opens once the transition showing this scene ends.
    /// </summary>
    public virtual void OnLoadComplete()
    {
        LoadCompleteFlag = true;
        // Both flags must be set; needUpdate alone falls through to the takeover and model checks.
        if (AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup)
        {
            is_connect_error = true;
            UISceneManager.Instance.OnTransitionEnd.AddListener(showUpdate);
            return;
        }
        else if(UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != APIManager.Instance.takeover_id_str)
        {
            is_connect_error = true;
            UISceneManager.Instance.OnTransitionEnd.AddListener(TakeOverUpdate);
        }
        else if( model != null)
        {
            // err 99 is handled apart from other errors: it opens the maintenance screen instead
            // of the generic error popup.
            if (model.err == 99)
            {
                is_connect_error = true;
                UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackMaintenance);
                return;
            }
            else if(model.err != 0)
            {
                is_connect_error = true;
                UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackError);
            }
            else
            {
                is_connect_error = false;
            }
        }
    }
    /// <summary>
    /// Removes itself first so one registration opens one popup. The text is
    /// CONNECT_ERROR_STRING[model.err] with the code formatted in as {0}, so model.err must be a
    /// valid index of that array; for example err 3 uses entry 3 and puts 3 wherever that text has
    /// {0}.
    /// </summary>
    public void CallBackError(UIScene s)
    {
        UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackError);
        UISceneManager.Instance.LocalTransition(
                UIScene.Id.PopupMessage, 
                new PopupModel( PopupModel.TitleLabel.Information,
                                string.Format(AW_GameDefine.GameDefine.CONNECT_ERROR_STRING[model.err], model.err),
                                string.Empty,
                                new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController,PopupModel.Payload>>{
        { 
            PopupModel.ComponentLabel.OkBt, (PopupController controller, PopupModel.Payload payload) => 
            {
                // On OK the game scene is re-applied, a black fade-in of 0.5 seconds starts, the
                // checkpoint is cleared and the UI moves to Splash, in that order.
                GameSceneManager.Instance.CheckAndApplyScene();
                GameSceneManager.Instance.OnFadeIn(true, GameSceneManager.FadeColor.Black, 0.5f);
                UISceneManager.Instance.ClearCheckpoint();
                UISceneManager.Instance.Transition(UIScene.Id.Splash);
            }
        }
                }));
    }

    /// <summary>
    /// Same popup and route to Splash as CallBackError but with fixed text; it expects to be
    /// registered on OnTransitionEnd and takes itself off on its first call.
    /// </summary>
    public void CallBackLogin(UIScene s)
    {
        UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackLogin); 
        UISceneManager.Instance.LocalTransition(
                UIScene.Id.PopupMessage, 
                new PopupModel( PopupModel.TitleLabel.Information,
                                "日付が更新されました。\nタイトルへ戻ります。",
                                string.Empty,
                                new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController,PopupModel.Payload>>{
        { 
            PopupModel.ComponentLabel.OkBt, (PopupController controller, PopupModel.Payload payload) => 
            {
                GameSceneManager.Instance.CheckAndApplyScene();
                GameSceneManager.Instance.OnFadeIn(true, GameSceneManager.FadeColor.Black, 0.5f);
                UISceneManager.Instance.ClearCheckpoint();
                UISceneManager.Instance.Transition(UIScene.Id.Splash);
            }
        }
                }));
    }

    /// <summary>
    /// Shows APIManager's maintenance message on the Maintenance screen; its close button goes to
    /// Splash by LocalTransition and, unlike the other popups here, starts no fade and does not
    /// re-apply the game scene.
    /// </summary>
    public void CallBackMaintenance(UIScene s)
    {
        UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackMaintenance); 
        UISceneManager.Instance.LocalTransition(  UIScene.Id.Maintenance,
                new MaintenancePopupModel( PopupModel.TitleLabel.InformationMaintenance,
                                APIManager.Instance.MaintenanceMsg,
                                new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController,PopupModel.Payload>>{
        { 
            PopupModel.ComponentLabel.CloseBt, (PopupController controller, PopupModel.Payload payload) => 
            {
                UISceneManager.Instance.ClearCheckpoint();
                UISceneManager.Instance.LocalTransition(UIScene.Id.Splash);
            }
        }
                }));
    }

    public void TakeOverUpdate(UIScene s)
    {
        UISceneManager.Instance.OnTransitionEnd.RemoveListener(TakeOverUpdate); 
        UISceneManager.Instance.LocalTransition(
                UIScene.Id.PopupMessage, 
                new PopupModel( PopupModel.TitleLabel.Information,
                                "このアプリのデータはすでに引継ぎが完了しています。\n引継ぎ先のアプリにてお楽しみください。\nタイトルへ戻ります",
                                string.Empty,
                                new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController,PopupModel.Payload>>{
        { 
            PopupModel.ComponentLabel.OkBt, (PopupController controller, PopupModel.Payload payload) => 
            {
                // needUpdate is cleared before returning to Splash, so a later OnLoadComplete does
                // not raise the update popup unless the flag is set anew.
                AW_MasterManager.MasterManager.Instanse.needUpdate = false;
                UISceneManager.Instance.ClearCheckpoint();
                UISceneManager.Instance.Transition(UIScene.Id.Splash);
            }
        }
                }));
    }

    /// <summary>
    /// Opened for a pending master update; like the other handlers it takes itself off
    /// OnTransitionEnd before showing its popup.
    /// </summary>
    public void showUpdate(UIScene s)
    {
        UISceneManager.Instance.OnTransitionEnd.RemoveListener(showUpdate); 
        UISceneManager.Instance.LocalTransition(
                UIScene.Id.PopupMessage, 
                new PopupModel( PopupModel.TitleLabel.Information,
                                "データの更新があります。",
                                "タイトルへ戻ります",
                                new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController,PopupModel.Payload>>{
        { 
            PopupModel.ComponentLabel.OkBt, (PopupController controller, PopupModel.Payload payload) => 
            {
                // Clearing needUpdate here keeps the update check in OnLoadComplete from firing
                // again on the way back through Splash, unless it is set anew.
                AW_MasterManager.MasterManager.Instanse.needUpdate = false;
                UISceneManager.Instance.ClearCheckpoint();
                UISceneManager.Instance.Transition(UIScene.Id.Splash);
            }
        }
                }));
    }
};


//////////////////////
//UISceneMaker

public class UISceneMaker : MonoBehaviour
{
    /// <summary>
    /// One entry per screen id set in the inspector; scene is null until GetLoadScene's load
    /// finishes, and null again after UnLoad or UnLoadAll.
    /// </summary>
    [System.Serializable]
        public class MakeScene
        {
            [SerializeField]
            public UIScene.Id id;
            [HideInInspector]
            public UIScene scene = null;
        }
    const string BaseDir = "Prefabs/UI/";

    public Transform parentScene;

    /// <summary>
    /// GetTarget uses List.Find, so if an id is listed twice only its first entry is ever loaded or
    /// unloaded.
    /// </summary>
    public List<MakeScene> makeScene;


    /// <summary>
    /// Returns null for an id with no entry, which GetLoadScene logs and UnLoad ignores.
    /// </summary>
    public UISceneMaker.MakeScene GetTarget( UIScene.Id id )
    {
            UISceneMaker.MakeScene target = makeScene.Find((MakeScene data) => {
                        return id == data.id;
                    });
            return target;
    }


    UIScene.Id lastScene = UIScene.Id.None;

    /// <summary>
    /// Destroy is deferred to the end of the frame, but the entries are cleared at once, so a
    /// GetLoadScene in the same frame starts a fresh load.
    /// </summary>
    public void UnLoadAll()
    {
        for( int i = 0; i < makeScene.Count; i ++ )
        {
            if( makeScene[i].scene != null )
            {
                Destroy(makeScene[i].scene.gameObject);
                makeScene[i].scene = null;
            }
        }
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Unlike UnLoadAll this destroys at once (DestroyImmediate, with asset destruction allowed),
    /// and it still calls Resources.UnloadUnusedAssets when the id has no loaded scene.
    /// </summary>
    public void UnLoad(UIScene.Id id)
    {
        UISceneMaker.MakeScene makeScene = GetTarget(id);
        if( makeScene != null &&  makeScene.scene != null )
        {
            DestroyImmediate(makeScene.scene.gameObject, true);
            makeScene.scene = null;
        }
        Resources.UnloadUnusedAssets();


    }
    /// <summary>
    /// Returns the cached instance if there is one. Otherwise it starts a load whose callback fills
    /// the entry; the value returned is the instance only if that callback has already run when
    /// LoadAssetStorage returns, and null otherwise, in which case a later call returns the cached
    /// instance.
    /// </summary>
    public UIScene GetLoadScene( UIScene.Id id  )
    {
        UISceneMaker.MakeScene makeScene = GetTarget(id);
        if (makeScene == null)
        {
            Debug.LogError("UISceneMaker.GetLoadScene() : MakeScene is null : " + id);
            return null;
        }

        //ロード済みならリターンする
        if( makeScene.scene != null )
        {
            return makeScene.scene;
        }

        //ローディング対象となるオブジェクトを取得する
        ChildrenAssetLoader loader = GetLoader(id);

        //取得できない場合はおかしい
        if (loader == null)
        {
            Debug.LogError("UISceneMaker.GetLoadScene() :  Loader is null : " + id);
            return null;
        }

        //最後にロードしたリソースのIDを保存しておく
        lastScene = id;

        // A null asset leaves the entry empty. Otherwise the prefab's UIScene is cloned, kept
        // inactive until shown, given the asset's name in place of Unity's clone suffix, and
        // parented with worldPositionStays false so it keeps its prefab layout under parentScene.
        loader.LoadCompCallbackAsset= (UnityEngine.Object asset)=> {

                    if (asset)
                    {
                        makeScene.scene = Instantiate(((GameObject)asset).GetComponent<UIScene>());
                        makeScene.scene.gameObject.SetActive(false);

                        makeScene.scene.gameObject.name = asset.name;
                        makeScene.scene.transform.SetParent(parentScene.transform, false);
                    }
        };

        AssetBundleManager.Instance.LoadAssetStorage(loader);
        return makeScene.scene;
    }

    /// <summary>
    /// Only the ids in the switch have prefabs; for any other the result is null. The path is
    /// BaseDir plus the panel name under parent BASE/, so Loading, for example, gives
    /// Prefabs/UI/Panel - Loading/Panel - Loading.
    /// </summary>
    private ChildrenAssetLoader GetLoader(UIScene.Id id)
    {
        ChildrenAssetLoader loader = new ChildrenAssetLoader();
        loader.parentName = "BASE/";
        loader.childrenName = BaseDir;

        switch (id)
        {
            case UIScene.Id.Splash:
                loader.childrenName += "Panel - Splash";
                return loader;
            case UIScene.Id.Download:
                loader.childrenName += "Panel - Download";
                return loader;
            case UIScene.Id.DownLoadTutorial:
                loader.childrenName += "Panel - DownloadTutorial";
                return loader;
            case UIScene.Id.Loading:
                loader.childrenName += "Panel - Loading/Panel - Loading";
                return loader;
            case UIScene.Id.TutorialLoading:
                loader.childrenName += "Panel - TutorialLoading/Panel - TutorialLoading";
                return loader;
            case UIScene.Id.BattleLoad:
                    loader.childrenName += "Panel - BattleLoad/Panel - BattleLoading";
                    return loader;
            case UIScene.Id.Main:
                loader.childrenName += "Panel - Main";
                return loader;
            case UIScene.Id.PartyFormation:
                loader.childrenName += "Panel - Party Formation";
                return loader;
            case UIScene.Id.FusionProduction:
                loader.childrenName += "Panel - Fusion/Panel - Fusion - Production";
                return loader;
            case UIScene.Id.PushLimitsProduction:
                loader.childrenName += "Panel - Pushlimits/Panel - PushLimits - Production";
                return loader;
            case UIScene.Id.CardUpgradeProduction:
                loader.childrenName += "Panel - CardUpgrade/Panel - CardUpgrade - Producion";
                return loader;
            case UIScene.Id.GachaProduction:
                loader.childrenName += "Panel - Gasha/Panel - Gacha - Production";
                return loader;

            default:
                return null;
        }
    }
}
