using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tutorial;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Start.SceneTables;

namespace Start
{
    /// <summary>
    /// The tutorial's scenes as the game's code finds them. "Tutorial": _GAMEUI/Canvas/Screens holding the
    /// TutorialUISceneManager, one object per tutorial screen (its TutorialUIScene subclass with its id, and its
    /// controller), "Tutorial Top bar" and "Tutorial Navigation bar", with the TutorialBootManager, the event
    /// system and the scene's managers beside it. "Loading": the blank scene shown while another loads.
    /// "901_Tutorial001" and "902_Tutorial002": a stage scene (StageScene) with the tutorial battle's
    /// "TutorialStartup". Each screen's tables are described where MainScene declares its own.
    /// </summary>
    public static class TutorialScene
    {
        /// <summary>
        /// "Id = scene class [+ controller class]": screens whose classes are not "TutorialXScene" or
        /// "TutorialUISceneX" with "TutorialXController" for id X.
        /// </summary>
        private static readonly string[] Screens =
        {
            "Main = TutorialMainPanelScene + TutorialMainPanelController",
            "QuestConfirmation = TutorialUISceneQuestConfirmation + TutorialQuestConfirmationController",
            "Gacha = TutorialGachaTopScene + TutorialGachaTopController",
            "Connect = TutorialUIScene + ConnectController",
            "PopupMessage = TutorialPopupScene + PopupController",
            "PopupInput = TutorialPopupScene + PopupController",
            "Maintenance = TutorialMaintenancePopupScene + MaintenancePopupController",
        };

        /// <summary>The footer toggles, Button 1 to 6, and the screen each leads to (the shop and the menu are not in the tutorial: home).</summary>
        private static readonly TutorialUIScene.Id[] Footer =
        {
            TutorialUIScene.Id.Main, TutorialUIScene.Id.PartyFormation, TutorialUIScene.Id.AddArmor, TutorialUIScene.Id.Gacha,
            TutorialUIScene.Id.Main, TutorialUIScene.Id.Main,
        };

        private static readonly string[] Parts =
        {
            "PopupInput: PopupInputView", "PartyFormation/Fusion: Button", "PartyFormation/PartyFormationMain: Button",
            "Fusion/Materials: Button",
            // Steps 2-24 (fusion, armament craft, party formation):
            "Fusion/Back: Button", "AddArmor/Rows: RowsAnimator", "AddArmor/Make: Button", "AddArmorMakePopup/Next: Button",
            "PartyFormationMain/StatMain: TutorialCardStats", "PartyFormationMain/StatSub1: TutorialCardStats", "PartyFormationMain/StatSub2: TutorialCardStats",
            "PartyFormationMain/Arrow: Image RectTransform",
            // Mission select, the second battle, the gacha and the name entry (steps 25-39).
            "Main/MainQuestSelection: Button TutorialNavigateTo", "MainQuestSelection/TutorialQuestListView: RectTransform QuestListView",
            "FriendSelect/TutorialFriendList: FriendSelectView", "Gacha/SingleGo: Button", "GachaResult/OK: Button",
        };

        /// <summary>The tutorial's hints (each covers the screen and leads on when tapped) and buttons: "Id/path: Class.Method".</summary>
        private static readonly string[] Clicks =
        {
            "Main/t_object_fusion_1_01: TutorialMainPanelController.OnTopTutorialFusion1_01 full",
            "PartyFormation/character_fusion_1_03: TutorialPartyFormationScene.OnTapTutorialFusionPopupOk full",
            "PartyFormation/Fusion: TutorialPartyFormationScene.GoToFusion",
            "PartyFormation/partyFormation_1_01: TutorialPartyFormationScene.onPatryFormationPopupOk full",
            "PartyFormation/PartyFormationMain: TutorialPartyFormationScene.GoToPartyFormationMain",
            "Fusion/mainCardView/userCard: TutorialFusionController.GoToSelectBase", "Fusion/Materials: TutorialFusionController.GoToSelectMaterial",
            // Steps 2-24 (fusion, armament craft, party formation):
            "FusionSelectMaterial/confirmButton: TutorialFusionSelectMaterialController.ConfirmButton",
            "Fusion/fusionView/startFusion: TutorialFusionController.ExecuteFusion",
            "Fusion/Back: TutorialFusionController.Back", "AddArmor/armor_make_1_02: TutorialAddArmorScene.ArmorMake102Close full",
            "AddArmor/Make: TutorialAddArmorScene.GoToAddArmorMake",
            "AddArmorMake/CraftButton: TutorialAddArmorMakeController.OnClickCraftButton", "AddArmorMakePopup/Next: TutorialAddArmorMakePopupController.OnClickNext",
            // Mission select, the second battle, the gacha and the name entry (steps 25-39).
            "Main/t_object_mission_select_1_01: TutorialMainPanelController.OnTopTutorialMissonSelect1_01 full", "Main/MainQuestSelection: TutorialNavigateTo.Navigate",
            "FriendSelect/tutorial_mission_select_1_04: TutorialFriendSelectController.OnTapMission_1_04_Ok full",
            "QuestConfirmation/StartBattleButton: TutorialQuestConfirmationController.OnClickStartQuest",
            "Main/t_object_gasha_1_01: TutorialMainPanelController.OnTopTutorialGasha1_01 full",
            "Gacha/tutorial_gasha_1_02: TutorialGachaTopController.OnTapTutorialGasha_1_02 full", "Gacha/SingleGo: TutorialGachaTopController.OnClickOneShotButton",
            "GachaResult/OK: TutorialGachaResultController.OnTapOk", "Main/t_object_end_1_01: TutorialMainPanelController.OnTopTutorialTutorialEnd1_02 full",
        };

        /// <summary>The buttons of each popup, as MainScene's PopupButtons.</summary>
        private static readonly string[] PopupButtons =
        {
            "PopupMessage: OkBt CloseBt", "PopupInput: OkBt CancelBt", "Maintenance: CloseBt",
        };

        private static readonly string[] Inside =
        {
            "Main: RectTransform", "Main/circular_text: RectTransform Text", "Main/banner/SlideshowElementPrefab: Image Button Canvas UIStyleBannerApplyer", "Main/giftCounter: Text", "Main/giftCounter/Counter: Image", "Main/infoCounter: Text",
            "Main/infoCounter/Counter: Image", "Tutorial Top bar/expGauge: Scrollbar", "Fusion/mainCardView/userCard: Button",
            // Steps 2-24 (fusion, armament craft, party formation): the card panel is shrunk into the production screen.
            "Fusion/mainCardView: RectTransform ToFusionSelectBase",
        };

        private static readonly string[] Lists =
        {
            "TutorialMainPanelController.Icons: 3", "TutorialFusionView.fusionCards: 10, .: Image, .: CardView",
            // Steps 2-24 (fusion, armament craft, party formation):
            "TutorialAddArmorMakeController.ingredients: 3, Portrait: Image, Quantity: Text, Title: Text", "AddArmorMakePopupView.arrayTexts: 5",
            // Mission select (steps 25-30).
            "TutorialQuestConfirmationView.buttafly_images: 3", "TutorialQuestConfirmationView.chapter_attribute_icons: 7",
            "TutorialQuestConfirmationView.party_image: 3", "TutorialQuestConfirmationView.armor_image: 3",
        };

        /// <summary>References that the screens' prefabs leave unset ("Class.field").</summary>
        private static readonly string[] Unset =
        {
            "TutorialMainPanelController.dnp",
        };

        private static readonly string[] Texts =
        {
            "TutorialUISceneBattleLoad.Tips: tips", "TutorialUISceneMainLoad.Tips: tips",
        };

        /// <summary>The prefabs that a field holds: "Class.field: parts", as MainScene's.</summary>
        private static readonly string[] Templates =
        {
            // Steps 2-24 (fusion, armament craft, party formation):
            "TutorialAddArmorMakeController.template: .: EnhancedArmamentView EnhancedArmamentView.InvokeSelect",
            "TutorialPartyFormationMainScene.view: .: TutorialDeckCardView, Portrait: Image Button TutorialDeckCardView.OnCardTap, Placeholder: Image, "
                + "button: Image Button TutorialDeckCardView.OnButtonTap",
            "TutorialMainCharSelectionScene.view: .: TutorialUserCardGridCard, Portrait: Image, Trigger: TutorialUserCardGridCard.onCardTap",
            "TutorialAddArmorSelectScene.view: .: TutorialAddArmorGridCard, Portrait: Image, Trigger: TutorialAddArmorGridCard.onEATap",
            // Mission select (steps 25-30).
            "QuestListView/TutorialQuestListView.prefab: .: DropDown LayoutElement RectTransform, Title: Text, clear: Image, new: Image, Camp: Text, Subtitle: Text, TutorialChapters: ChapterListView, "
                + "Header: DropDown.ToggleExpansion",
            "ChapterListView/TutorialChapters.prefab: .: ChapterElement TutorialToQuestConfirmation TutorialToQuestConfirmation.Transition, "
                + MainScene.QuestRowMarks,
            "FriendSelectView/TutorialFriendList.friendCardPrefab: .: FriendSelectCardView TutorialToQuestConfirme TutorialToQuestConfirme.GoToQuestConfirme, user_level: Text",
        };

        /// <summary>Buttons that a screen's prefab leaves off ("Id/path").</summary>
        private static readonly string[] Unpressable =
        {
            // Steps 2-24 (fusion, armament craft, party formation):
            "Fusion/BtnSelectCard",
        };

        /// <summary>The effect prefabs that a screen clones: "Class.field: effect".</summary>
        private static readonly string[] EffectPrefabs =
        {
            // Steps 2-24 (fusion, armament craft, party formation):
            "TutorialFusionProductionScene.extend_scene: Extend",
        };

        /// <summary>Art arrays that a class reads by index: "Class.field: count" of blank placeholders.</summary>
        private static readonly string[] ArtArrays =
        {
            // Steps 2-24 (fusion, armament craft, party formation):
            "SpendConfirmPanel.titleSpriteList: 6",
        };

        private static readonly SceneTables Tables = new SceneTables
        {
            Parts = Parts, Inside = Inside, Lists = Lists, Clicks = Clicks, Texts = Texts, Unpressable = Unpressable, EffectPrefabs = EffectPrefabs,
            ArtArrays = ArtArrays, Templates = Templates, PopupButtons = PopupButtons,
        };

        public static void Register()
        {
            Scenes.Register("Loading", () => Scenes.NewRoot("Loading"));
            Scenes.Register("Tutorial", Build);
            Scenes.Register("901_Tutorial001", () => Battle("901"));
            Scenes.Register("902_Tutorial002", () => Battle("902"));
        }

        /// <summary>The battle's data as the scene holds it (Resources/tutorial_battle_N.json).</summary>
        private sealed class BattleFile
        {
            public MelnoZa.BattleExchangeData exchangeData;
            public List<MelnoZa.BattleExchangeData.BattleWaveData> waves;
            public string script;
        }

        /// <summary>A tutorial battle: the stage scene, its battle data, and "TutorialStartup" with the waves and the script.</summary>
        private static void Battle(string number)
        {
            StageScene.Build();
            var file = JsonUtility.FromJson<BattleFile>(Resources.Load<TextAsset>("tutorial_battle_" + number).text);
            var startup = Scenes.NewRoot("TutorialStartup").AddComponent<Tutorial.Battle.TutorialStartup>();
            GameObject root = startup.transform.parent.Find("TBCExchangeManager").gameObject;
            startup.exchangeManager = root.GetComponent<MelnoZa.TBCExchangeManager>();
            startup.battleData = root.GetComponent<MelnoZa.BattleData>();
            startup.battleData.exchangeData = file.exchangeData;
            startup.waveData = startup.gameObject.AddComponent<MelnoZa.ExchangeDebugWaveData>();
            startup.waveData.battleWaveData = file.waves;
            startup.script.steps = file.script.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(w => (Tutorial.Battle.TutorialScript.ActionId)Enum.Parse(typeof(Tutorial.Battle.TutorialScript.ActionId), w)).ToList();
            // The arrows at the commands, one an action in its order.
            var arrows = root.GetComponentInChildren<MelnoZa.TutorialCommandArrow>(true);
            arrows.arrows = Enum.GetNames(typeof(Tutorial.Battle.TutorialScript.ActionId)).Select(n => Child(arrows.gameObject, "Arrow " + n, typeof(Image))).ToArray();
            arrows.SetActiveAll(false);
        }

        public static void Build()
        {
            Tables.RegisterTemplates();
            Prefabs.LeftEmpty.UnionWith(Unset.Select(f => Game(f.Split('.')[0]).GetField(f.Split('.')[1])));
            GameObject gameUi = Scenes.NewRoot("_GAMEUI");
            GameObject canvas = Child(gameUi, "Canvas", typeof(Canvas), typeof(GraphicRaycaster), typeof(CanvasGroup));
            GameObject screens = Child(canvas, "Screens");
            foreach (var screen in ScreenTable())
            {
                GameObject go = Child(screens, "Panel - " + screen.Key, screen.Value.Item1, screen.Value.Item2);
                TutorialUIScene scene = go.GetComponent<TutorialUIScene>();
                scene.id = Id(screen.Key);
                scene.Overlay = screen.Key.Contains("Popup") || scene is TutorialPopupScene || scene.id == TutorialUIScene.Id.Maintenance;
                if (scene.Overlay)
                {
                    Stretch(go);
                    go.AddComponent<Image>();
                }
                go.SetActive(false);
            }
            Tables.AddParts(screens);
            Child(screens, "Tutorial Top bar", Game("TopBarView"), Game("TutorialTopBarController"));
            GameObject navigation = Child(Child(screens, "Tutorial Navigation bar", Game("NavigationBarView")), "GameObject", typeof(ToggleGroup));
            for (int i = 0; i < Footer.Length; i++)
            {
                GameObject button = Child(navigation, "Button " + (i + 1), typeof(Image), typeof(Toggle), typeof(TutorialNavigateTo));
                TutorialNavigateTo navigate = button.GetComponent<TutorialNavigateTo>();
                navigate.scene = Footer[i];
                Toggle toggle = button.GetComponent<Toggle>();
                toggle.isOn = i == 0;
                toggle.group = navigation.GetComponent<ToggleGroup>();
                toggle.onValueChanged.AddListener(on => navigate.ToggleNavigate());
            }
            foreach (Transform part in screens.transform)
            {
                Prefabs.FillBlankReferences(part.gameObject);
            }
            foreach (TutorialUIScene blank in screens.GetComponentsInChildren<TutorialUIScene>(true).Where(s => s.transform.parent != screens.transform))
            {
                blank.gameObject.SetActive(false);
            }
            Tables.Dress(gameUi, screens);
            // Steps 2-24: the party screen's arrow at each slot, and the coins the tutorial's top bar starts with (the fusion and the craft spend them).
            screens.GetComponentInChildren<TutorialPartyFormationMainScene>(true).DeckArrowPosX = new[] { -240, 0, 240 };
            Child(screens, "TutorialUISceneManager", typeof(TutorialUISceneManager));
            Scenes.NewRoot("TutorialBootManager").AddComponent<TutorialBootManager>().us_data.money = 10000;
            MainScene.SceneRoots(gameUi);
        }

        /// <summary>Each tutorial screen by the first name of its id, with its scene and controller classes.</summary>
        public static Dictionary<string, Tuple<Type, Type>> ScreenTable()
        {
            var table = new Dictionary<string, Tuple<Type, Type>>();
            // The later names of an id are the callers' other names for it.
            foreach (string name in typeof(TutorialUIScene.Id).GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => f.Name).GroupBy(Id).Select(g => g.First()))
            {
                Type scene = Game("Tutorial" + name + "Scene") ?? Game("TutorialUIScene" + name);
                if (scene != null)
                {
                    table[name] = Tuple.Create(scene, Game("Tutorial" + name + "Controller"));
                }
            }
            foreach (string line in Screens)
            {
                string[] parts = line.Split('=', '+').Select(p => p.Trim()).ToArray();
                table[parts[0]] = Tuple.Create(Game(parts[1]), Game(parts[2]));
            }
            return table.ToDictionary(e => e.Key, e => Tuple.Create(e.Value.Item1, e.Value.Item2 ?? typeof(Controllable)));
        }

        private static TutorialUIScene.Id Id(string n)
        {
            return (TutorialUIScene.Id)Enum.Parse(typeof(TutorialUIScene.Id), n);
        }
    }
}
