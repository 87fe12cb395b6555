/*
 * Builds the first scene's object tree from string tables. ScreenTable pairs each UIScene.Id with
 * a scene class and a controller. Build makes one inactive panel per screen under UISceneManager,
 * adds the top bar and a five-toggle footer, then has a SceneTables instance add parts, fill blank
 * references and dress the screens, in that order. The UISceneManager component and its starting
 * screen come last, after the debug overlay; SceneRoots then adds the top canvas, the cameras, the
 * event system and the managers. Screens and ParamLabels are parsed when Build runs, so an id or
 * parameter name missing from its enum makes Enum.Parse throw there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using static Start.SceneTables;

namespace Start
{
    /// <summary>
    /// The first scene, "main", as the game's code finds it: _GAMEUI/Canvas/UISceneManager holding one object
    /// per screen (its UIScene subclass with its id, and its controller; inactive until shown; popups
    /// overlay the screen below them and have their buttons), the top bar and the navigation bar
    /// with its five footer toggles; the event system; the scene's managers. The components' serialized
    /// references are filled blank by the engine stand-in after the build.
    /// </summary>
    public static class MainScene
    {
        /// <summary>
        /// The screen table: "Id = scene class [+ controller class]". A screen class named after its id
        /// ("XScene" or "UISceneX" for id X) with a controller "XController" needs no line; a screen without
        /// a controller class gets a plain Controllable.
        /// </summary>
        private static readonly string[] Screens =
        {
            "Splash = UISplashScene + SplashAnim",
            "Main = MainPanelScene",
            "Connect = UIScene + ConnectController",
            "Gacha = GachaTopScene",
            "LoginBonus = LoginBounsScene",
            "ComebackBonus = ComebackBounsScene",
            "Maintenance = MaintenancePopupScene",
            "PopupMessage = PopupScene",
            "PopupMessageQuestion = PopupScene",
            "PopupAlertMessage = PopupScene",
            "PopupMessageClose = PopupScene",
            "PopupFirstAttention = PopupScene",
            "PopupFirstPolicyConf = PopupScene",
            "GenericPopup = PopupScene",
            "ItemUseConf = PopupItemUseConfScene",
            "ItemTop = UIScene",
            "ShopBuyItemConf = ShopBuyConfScene",
            "UserSearchResult = UserSearchScene",
            "TutorialLoading = UISceneTutorialLoad",
            "CharacterSortPopup = CharacterSortScene",
            "AddArmorSort = AddArmorSortPopupScene",
            "AddArmorSelectCardSell = AddAromorSelectCardSellScene",
            "AddArmorPushLimitsSelectCard = AddArmorPushLimitsSelectScene",
            "PushLimitsSelectCard = PushLimitsSelectScene",
            "PartyFormationRecommended = PatyRcommendScene",
            "MultipleSubSelection = MainCharSelectionScene",
            "LegionEventLegionSelect = LegionEventBattleLegionSelectScene",
            "LegionEventPlayerSelect = LegionEventBattlePlayerSelectScene",
            "RaidEventMissonConf = RaidEventMissionConfScene",
            "Menu = UIScene",
            "ScenarioSelection = ScenarioSelectionScene + ScenarioListController",
            "Settings = UIScene + SettingsController",
            "PopupInputQuestion = PopupScene",
            "FriendIncomingOverview = FriendIncomingScene + FriendIncomingController",
            "PresentBox = PresentListScene + PresentListController", "PresentBoxPopup = PresentSortScene + PresentSortController",
        };

        /// <summary>Screens that open over the one below as popups do, though neither named nor made as popups.</summary>
        private static readonly UIScene.Id[] Overlays =
        {
            UIScene.Id.PartyFormationRecommended,
            UIScene.Id.ItemUseConf,
        };

        /// <summary>
        /// Objects of a screen that the game's code expects to hold more than the class of its field:
        /// "Id/child: component classes" (a NavigateTo leads to the screen the child is named after); "Id: classes"
        /// are on the screen's own object; a deeper path names an object that the filled references made.
        /// </summary>
        private static readonly string[] Parts =
        {
            "Splash/overlay: Image BlackOverlay",
            "Maintenance/view/go: RectTransform ScrollRect",
            "Main/Menu: Button NavigateTo", "Main/MainQuestSelection: Button NavigateTo",
            "MainQuestSelection/MainQuestListView: RectTransform QuestListView TabPanel", "MainQuestSelection/CharQuestListView: RectTransform QuestListView TabPanel",
            "MainQuestSelection/EventQuestListView: RectTransform QuestListView TabPanel ScrollRect", "MainQuestSelection/Tabs: ToggleGroup",
            "MainQuestSelection/MainQuestTab: Toggle QuestToggleController", "MainQuestSelection/CharQuestTab: Toggle QuestToggleController",
            "MainQuestSelection/EventQuestTab: Toggle QuestToggleController", "MainQuestSelection/button_image: Button", "MainQuestSelection/Back: Button",
            "ChapterDetailsPopup/Close: Button", "FriendSelect/Back: Button", "QuestConfirmation/deck: DeckViewQuestConfirmation",
            "QuestConfirmation/Left: Button", "QuestConfirmation/Right: Button", "QuestConfirmation/Back: Button", "PopupAbility/Close: Button",
            "Album/ScenarioSelection: Button NavigateTo", "ScenarioSelection/MainQuestListView: RectTransform ScenarioListView TabPanel",
            "ScenarioSelection/CharQuestListView: RectTransform ScenarioListView TabPanel", "ScenarioSelection/EventQuestListView: RectTransform ScenarioListView TabPanel",
            "ScenarioSelection/Tabs: ToggleGroup", "ScenarioSelection/MainQuestTab: Toggle QuestToggleController",
            "ScenarioSelection/CharQuestTab: Toggle QuestToggleController", "ScenarioSelection/EventQuestTab: Toggle QuestToggleController",
            "Menu/Takeover: Button TakeoverButton",
            "Menu/TakeoverSetting: Button MenuNavigateTo",
            "Menu/Album: Button NavigateTo", "Album/AlbumCardOverview: Button NavigateTo",
            "Main/News: Button NavigateTo", "Main/PresentBox: Button NavigateTo", "Menu/News: Button NewsButton",
            "Menu/Profile: Button MenuNavigateTo", "Menu/PresentBox: Button MenuNavigateTo", "Menu/ItemTop: Button MenuNavigateTo",
            "Menu/Settings: Button MenuNavigateTo", "Shop/Rows: RowsAnimator",
            "Profile/Back: Button", "Profile/ChangeName: Button", "Profile/ChangeComment: Button",
            "Settings/OK: Button", "Settings/Cancel: Button", "Settings/Default: Button",
            "PopupInputQuestion: PopupInputView",
            "Fusion/Materials: Button", "Fusion/PushLimits: Button", "Fusion/Upgrade: Button", "FusionSelectBase/Sort: Button",
            "FusionSelectMaterial/Sort: Button", "FusionSelectMaterial/CancelAll: Button", "FusionSelectMaterialItem/OK: Button",
            "FusionSelectMaterialItem/CancelAll: Button", "PushLimits/Fusion: Button", "PushLimits/Upgrade: Button",
            "AddArmor/Rows: RowsAnimator", "AddArmor/Make: Button", "AddArmor/Fusion: Button", "AddArmor/Overview: Button",
            "AddArmor/PushLimits: Button", "AddArmor/Sell: Button", "AddArmorOverview/Sort: Button", "AddArmorSort/OK: Button",
            "AddArmorSort/Cancel: Button", "AddArmorFusion/Materials: Button", "AddArmorFusion/PushLimits: Button",
            "AddArmorFusionSelectMaterial/Sort: Button", "AddArmorFusionSelectMaterial/OK: Button", "AddArmorFusionSelectMaterial/CancelAll: Button",
            "AddArmorFusionResult/OK: Button", "AddArmorPushLimits/Fusion: Button", "AddArmorPushLimitsSelectCard/Sort: Button",
            "AddArmorSelectCardSell/Sort: Button", "AddArmorSelectCardSell/Back: Button", "AddArmorSelectCardSell/CancelAll: Button",
            "AddArmorMakeDetails/Close: Button", // armament craft
            "PartyFormation/Rows: RowsAnimator", "PartyFormation/PartyFormationMain: Button", "PartyFormation/CardOverview: Button",
            "PartyFormation/CardUpgrade: Button", "PartyFormation/Fusion: Button", "PartyFormation/PushLimits: Button", "PartyFormation/PartySell: Button",
            "PartyFormation/AddArmor: Button", "PartyFormationMain/Previous: Button", "PartyFormationMain/Next: Button", "PartyFormationMain/Recommend: Button",
            "PartyFormationMain/Back: Button",
            "PartyFormationRecommended/OK: Button", "PartyFormationRecommended/Cancel: Button",
            "PartyFormationRecommended/statusGroup: ToggleGroup", "PartyFormationRecommended/attributeGroup: ToggleGroup",
            "PartyFormationRecommended/statusHp: Image Toggle UIStyleBannerApplyer", "PartyFormationRecommended/statusAttack: Image Toggle UIStyleBannerApplyer",
            "PartyFormationRecommended/statusDefence: Image Toggle UIStyleBannerApplyer", "PartyFormationRecommended/statusAgirity: Image Toggle UIStyleBannerApplyer",
            "PartyFormationRecommended/attributeBalance: Image Toggle UIStyleBannerApplyer", "PartyFormationRecommended/attributeAttack: Image Toggle UIStyleBannerApplyer",
            "PartyFormationRecommended/attributeDefence: Image Toggle UIStyleBannerApplyer", "PartyFormationRecommended/attributeTechnical: Image Toggle UIStyleBannerApplyer",
            "PartyFormationRecommended/attributeSupport: Image Toggle UIStyleBannerApplyer", "PartyFormationRecommended/attributeJamming: Image Toggle UIStyleBannerApplyer",
            "CharacterCustomize/BigPortait: Image PortraitView", "CharacterCustomize/Back: Button", "CharacterCustomize/Commit: Button",
            "CharacterCustomize/Recommend: Button", "CharacterCustomize/Subs: Button",
            "MainCharSelection/Back: Button", "MainCharSelection/Sort: Button", "MultipleSubSelection/Back: Button", "MultipleSubSelection/OK: Button",
            "MultipleSubSelection/Sort: Button", "MultipleSubSelection/CancelAll: Button", "AddArmorSelect/Back: Button", "AddArmorSelect/Sort: Button",
            "CardOverview/Sort: Button", "CharacterSortPopup/OK: Button", "CharacterSortPopup/Cancel: Button",
            "News/Close: Button", "TakeoverSetting/Cancel: Button", "TakeOverSettingFinish/OK: Button", "TakeOverConf/OK: Button", "TakeOverConf/Cancel: Button",
            "NewsDetails/Close: Button",
            "Menu/Friend: Button MenuNavigateTo", "Friend/List: Button", "Friend/Apply: Button", "Friend/Approval: Button", "Friend/Search: Button",
            "FriendOverview/Friend: Button NavigateTo", "FriendOutgoingOverview/Friend: Button NavigateTo", "FriendIncomingOverview/Friend: Button NavigateTo",
            "UserSearchResult/Friend: Button NavigateTo",
            "PresentBox/Tabs: ToggleGroup", "PresentBox/Filter: Button", "PresentBox/ReceiveAll: Button", "PresentBoxPopup/OK: Button", "PresentBoxPopup/Cancel: Button",
            "Shop/StaminaRecovery: Button UI.Panels.Shop.StaminaRecoveryButton", "Shop/BattleStaminaRecovery: Button UI.Panels.Shop.BattleStaminaRecoveryButton",
            "Shop/CardExtension: Button UI.Panels.Shop.CardExtensionButton", "Shop/AddArmorExtension: Button UI.Panels.Shop.AddArmorExtensionButton",
            "ItemTop/ItemOverview: Button NavigateTo", "ItemTop/ItemSell: Button NavigateTo", "ItemOverview/ItemTop: Button NavigateTo",
            "ItemSell/ItemTop: Button NavigateTo", "ItemSell/Sell: Button", "ItemUseConf/OK: Button", "ItemUseConf/Cancel: Button", "PopupSelectItem/OK: Button",
            "PopupSelectItem/Cancel: Button", "ItemSellConfirm/OK: Button", "ItemSellConfirm/Cancel: Button",
            // The exchange market and the shop.
            "Shop/Market: Button NavigateTo", "Shop/ShopBuyItem: Button NavigateTo", "Shop/Disclaimer1: Button", "Shop/Disclaimer2: Button",
            "MarketItem/Back: Button", "MarketSelectValue/OK: Button", "MarketSelectValue/Cancel: Button",
            "MarketExchangeFinish/PresentBox: Button", "MarketExchangeFinish/Close: Button",
            "PartySell/Recommend: Button", "PartySell/CancelAll: Button", "PartySell/Sort: Button", // card sell
            // events: raid
            "RaidEventTop/BossTab: Button", "RaidEventTop/HelpTab: Button", "RaidEventTop/Detail: Button", "RaidEventTop/History: Button",
            "RaidEventMissonConf/Back: Button", "RaidEventDetail/Back: Button", "RaidEventHistory/Back: Button", "RaidEventResult/RaidEventTop: Button",
            // events: legion
            "LegionEventTop/Detail: Button", "LegionEventTop/Reward: Button", "LegionEventDetail/Back: Button", "LegionEventLegionSelect/Back: Button", "LegionEventPlayerSelect/Back: Button",
            "LegionEventReward/Back: Button", "LegionEventBattleConf/Back: Button", "LegionEventBattleResult/Back: Button",
            "LegionEventReward/RankingTab: Button", "LegionEventReward/PointTab: Button",
            // events: drop, point
            "PointEventTop/PointReward: Button", "PointEventTop/Ranking: Button", "PointEventReachReward/Back: Button", "PointEventRankingReward/Back: Button",
        };

        /// <summary>
        /// Objects that a prefab nests in another: "Id/path of the parent: names of its siblings that move into it"
        /// ("A..B": the siblings from A to B in their order; "Navigation bar/path" for a bar; a number after a name is part of
        /// it, as a list's items are named), after the fill.
        /// </summary>
        private static readonly string[] Within =
        {
            "Gacha/confirmDialog: confirmName..confirmPossession", "Gacha/view/NormalSet: SingleSpendIcon..ContinueFirstIcon",
            "Gacha/view/StepUpSet: StepUpSpendIcon..StepMax", "Gacha/view/BoxSet: BoxSingleSpendIcon..BoxContinueFirstIcon",
            "Gacha/view/Footer: NormalSet StepUpSet BoxSet",
            "Gacha/view/Footer/NormalSet/SingleGo: one_shot_gacha_velue one_shot_stone_value",
            "Gacha/view/Footer/NormalSet/ContinueGo: continuance_gacha_velue continuance_stone_value",
            "Gacha/view/Footer/BoxSet/BoxSingleGo: Box_one_shot_gacha_velue Box_one_shot_stone_value",
            "Gacha/view/Footer/BoxSet/BoxContinueGo: Box_continuance_gacha_velue Box_continuance_stone_value",
            "GachaResult/confirmDialog: confirmName..confirmPossession", "GachaResult10/confirmDialog: confirmName..confirmPossession",
            "CharacterDetails/info/Status: textStatusLevel..skillAttribute", "CharacterDetails/info/Special: specialStatusLevel..specialDetail",
            "CharacterDetails/info/Ability: abilityTitle abilityDetail", "CharacterCustomize/Info/after: after_Status after_Add_Status",
            "PartyFormationMain/changeDeckName: changeDeckNameInputField..changeDeckNameChangeButton",
            "Profile/SubCard1: sub1Card sub1Level", "Profile/SubCard2: sub2Card sub2Level",
            "Friend/friendReceiveBadge: friendReceiveNum", "AlbumCardDetails/ConfPopup: ConfText", "Navigation bar/gachaBadge: gachaBadgeNum",
            "AlbumCardDetails/view/GrayStrip 0: GrayStriptext 0", "AlbumCardDetails/view/GrayStrip 1: GrayStriptext 1",
            "AlbumCardDetails/view/GrayStrip 2: GrayStriptext 2",
            // events: raid
            "RaidEventTop/boss: bossOrigin", "RaidEventTop/help: helpOrigin",
            "RaidEventResult/view_/success: join..dicoverCount",
            // events: legion
            "LegionEventReward/RankingView: itemOriginRanikg", "LegionEventReward/Ranking: RankingView",
            "LegionEventReward/PointView: itemOriginPersonal", "LegionEventReward/Point: PointView",
            "LegionEventTop/selectLegion: itemOrigin", "LegionEventTop/LegionMain: selected_view", "LegionEventBattleResult/View/Bottom: PointText",
        };

        /// <summary>
        /// Objects that the code finds by name inside a screen's or a bar's filled references: "Id/path: component
        /// classes" ("Top bar/path" for a bar; "full" makes the object cover the screen), made after the fill, each
        /// missing level of the path a new object; the references of the components added are filled blank.
        /// </summary>
        private static readonly string[] Inside =
        {
            "AlbumCardDetails/ConfPopup/OK: Button", "AlbumCardDetails/ConfPopup/Cancel: Button", // album
            "LoginBonus/core/days/number: Text", "LoginBonus/core/days/day: Image", "LoginBonus/core/tap_image: Image",
            "LoginBonus/core/text_panel: Image", "LoginBonus/core/text_panel/Text: Text", "LoginBonus/core/whole_range_button: Image full",
            "Main: RectTransform", "Main/circular_text: RectTransform Text", "Main/giftCounter: Text", "Main/giftCounter/Counter: Image",
            "Main/infoCounter: Text", "Main/infoCounter/Counter: Image",
            "Top bar/expGauge: Scrollbar", "News/itemOrigin/label: Text",
            "Main/banner/SlideshowElementPrefab: Image Button Canvas UIStyleBannerApplyer", "Main/eventButtonOrigin: Image Button EventButtonController",
            "Settings/view/autoGroup: ToggleGroup", "Settings/view/aeGroup: ToggleGroup", "Settings/view/beGroup: ToggleGroup", "Settings/view/eventGroup: ToggleGroup",
            "UserSearchResult/errorDialog/Close: Button", "UserSearchResult/errorDialog/ReSearch: Button",
            "PresentBox/limitedBatch/count: Text", "PresentBox/unlimitedBatch/count: Text",
            "ComebackBonus/core/tap_button: Image Button full",
            "MainQuestSelection/EventQuestListView/origin: VerticalLayoutGroup",
            "AddArmorSort/sort/Obtain: SystemSeSupporter", "AddArmorSort/sort/Rarity: SystemSeSupporter", "AddArmorSort/sort/Level: SystemSeSupporter",
            "AddArmorSort/sort/PushLimits: SystemSeSupporter", "AddArmorSort/sort/Upper: SystemSeSupporter", "AddArmorSort/sort/Lower: SystemSeSupporter",
            "PushLimits/pushLimitCardParam: RectTransform", "PushLimits/pushLimitCardParam/BaseCard: Button", "Fusion/mainCardView/userCard: Button", "Fusion/mainCardView: RectTransform ToFusionSelectBase",
            "AddArmorFusion/mainEnhancedView/mainCard: Button", "AddArmorPushLimits/BaseCard: Button", "AddArmorPushLimits/MaterialCard: Button CardView",
            "CharacterSortPopup/Obtain: SystemSeSupporter", "CharacterSortPopup/Rarity: SystemSeSupporter", "CharacterSortPopup/Level: SystemSeSupporter",
            "CharacterSortPopup/Hp: SystemSeSupporter", "CharacterSortPopup/Attack: SystemSeSupporter", "CharacterSortPopup/Deffence: SystemSeSupporter",
            "CharacterSortPopup/Agility: SystemSeSupporter", "CharacterSortPopup/Friendship: SystemSeSupporter", "CharacterSortPopup/Upper: SystemSeSupporter",
            "CharacterSortPopup/Lower: SystemSeSupporter",
            "Gacha/confirmDialog/OK: Button", "Gacha/confirmDialog/Cancel: Button", "Gacha/view/Bunner: Button", "Gacha/view/MainCard: Button",
            "Gacha/view/leftArrow: Button", "Gacha/view/rightArrow: Button", "Gacha/view/leftBannerArrow: Button", "Gacha/view/rightBannerArrow: Button",
            "Gacha/view/Rates: Button", "Gacha/view/Notice: Button", "Gacha/view/Footer/NormalSet/SingleGo: Button", "Gacha/view/Footer/NormalSet/ContinueGo: Button",
            "Gacha/view/Footer/NormalSet/SingleLimit: Text", "Gacha/view/Footer/NormalSet/ContinueLimit: Text", "Gacha/view/Footer/StepUpSet/Draw: Button",
            "Gacha/view/Footer/StepUpSet/StepUpFreeMassage/Text: Text", "Gacha/view/Footer/BoxSet/BoxSingleGo: Button", "Gacha/view/Footer/BoxSet/BoxContinueGo: Button",
            "Gacha/view/Footer/BoxSet/BoxSingleLimit: Text", "Gacha/view/Footer/BoxSet/BoxContinueLimit: Text",
            "GachaResult/view/icon: LongTap", "GachaResult/Limit: Text", "GachaResult/Close: Button", "GachaResult/confirmDialog/OK: Button",
            "GachaResult/confirmDialog/Cancel: Button", "GachaResult10/Limit: Text", "GachaResult10/Close: Button", "GachaResult10/confirmDialog/OK: Button",
            "GachaResult10/confirmDialog/Cancel: Button",
            "GachaResult10/view/icons 0: LongTap", "GachaResult10/view/icons 1: LongTap", "GachaResult10/view/icons 2: LongTap", "GachaResult10/view/icons 3: LongTap",
            "GachaResult10/view/icons 4: LongTap", "GachaResult10/view/icons 5: LongTap", "GachaResult10/view/icons 6: LongTap", "GachaResult10/view/icons 7: LongTap",
            "GachaResult10/view/icons 8: LongTap", "GachaResult10/view/icons 9: LongTap",
            "GachaOverview/ScrollView: ScrollRect", "GachaOverview/Close: Button",
            // events: raid
            "RaidEventTop/HelpBatch/count: Text", "RaidEventTop/view_/help_num/count: Text",
            "RaidEventMissonConf/view_/Left: Button", "RaidEventMissonConf/view_/Right: Button", "RaidEventMissonConf/BEMissingWarningPanel/Shop: Button",
            "RaidEventMissonConf/BEMissingWarningPanel/Item: Button", "RaidEventMissonConf/BEMissingWarningPanel/Close: Button",
            // events: legion
            "LegionEventTop/conf_dialog: LegionEventSelectLegionView",
            "LegionEventBattleConf/View/Left: Button", "LegionEventBattleConf/View/Right: Button", "LegionEventBattleConf/BEMissingWarningPanel/Shop: Button",
            "LegionEventBattleConf/BEMissingWarningPanel/Item: Button", "LegionEventBattleConf/BEMissingWarningPanel/Close: Button",
            "LegionEventReward/Ranking/RankingView: ScrollRect", "LegionEventReward/Point/PointView: ScrollRect",
        };

        /// <summary>
        /// Lists and arrays that a class reads by index: "Class.field: count", then "path: component classes"
        /// of each item's own parts ("." the item itself; clicks as in Templates); an item of a component type is
        /// that component on a new object, its references filled blank; an item of a plain class takes its fields from its parts of their names.
        /// </summary>
        private static readonly string[] Lists =
        {
            "login_bonus.LoginBounsCore.item_prefab: 7, .: Image, Check-bg: Image, Check-bg/Check: Image",
            "MainPanelController.Icons: 3",
            "QuestConfirmationView.buttafly_images: 3", "QuestConfirmationView.chapter_attribute_icons: 7",
            "AddArmorFusionView.fusionEnhanceds: 10, .: Image, .: CardView", "FusionView.fusionCards: 10, .: Image, .: CardView",
            "PushLimitsController.MaterialCards: 1, .: Image, .: Button",
            "AddArmorMakeDetailsView.arrayTexts: 5", "AddArmorMakePopupView.arrayTexts: 5",
            "AddArmorMakeController.ingredients: 3, Portrait: Image, Quantity: Text, Title: Text", // armament craft
            "PartyFormationMainController.dotList: 5, On: Image",
            "CharacterCustomizeController.SubCards: 4, .: DeckCardView, Portrait: Image DeckCardView.OnCardTap hold=DeckCardView.OnCardLongTap, "
                + "Placeholder: Image DeckCardView.OnPlaceholderTap",
            // Card upgrade: the awakening items' slots and their have/need counts.
            "CardUpgradeController.MaterialCards: 5, .: Image, .: CardView", "CardUpgradeController.materialTextsList: 5, Possesion: Text, Slash: Text, Need: Text",
            // Album: a card's scenario tags and their labels.
            "AlbumCardDetailsView.GrayStrip: 3, .: Image Button", "AlbumCardDetailsView.GrayStriptext: 3",
            // events: raid
            "RaidEventMissionConfView.attribute_list: 7", "RaidEventMissionConfView.dot_list: 5, On: Image", "RaidEventResultView.attribute_list: 7",
            // events: legion (the opponent's deck slots)
            "LegionEventBattleConfView.dot_list: 5, On: Image", "LegionEventBattleConfView.target_deck_slot: 3, icon: Image, skill_name: Text",
            "LegionEventBattleResultView.target_deck_slot: 3, icon: Image, skill_name: Text",
            // events: drop, point
            "PointEventRankingRewardView.rewardItemList: 3, image: Image, num: Text",
        };

        /// <summary>The buttons of each popup: "Id: labels" (PopupModel.ComponentLabel), in its view's buttons container.</summary>
        private static readonly string[] PopupButtons =
        {
            "PopupMessage: OkBt CloseBt", "GenericPopup: OkBt", "PopupAlertMessage: OkBt", "PopupFirstAttention: OkBt",
            "PopupMessageQuestion: OkBt CancelBt", "PopupFirstPolicyConf: OkBt CancelBt", "PopupInputQuestion: OkBt CancelBt",
            "PopupMessageClose: CloseBt", "Maintenance: CloseBt", "PopupUsePolicy: CloseBt",
            "Takeover: CancelBt",
            "AddArmorDetails: CloseBt",
        };

        /// <summary>
        /// The screens' buttons whose click (an input field's change) the game's prefabs wire to a method:
        /// "Id/path: Class.Method", the class found on the button or the nearest object holding it, else on the screen,
        /// and added to the button when on neither;
        /// "full" makes the button cover the screen (a tap anywhere); "hold" wires a long press (LongTap) instead; other
        /// words after the method are its arguments, and a parameter of a component type gets that component of the
        /// button (a slider's or a toggle's change calls the method, as an input field's does; a toggle hands its value
        /// to a parameter that no argument fills).
        /// </summary>
        private static readonly string[] Clicks =
        {
            "Splash/StartButton: SplashAnim.DoTransition full",
            "Splash/Repair: UI.Panels.Splash.RepairDataButton.Display",
            "Splash/TakeOver: UI.Panels.Splash.TakeoverButton.Display",
            "Takeover/okBtn: TakeoverController.OnClickOk",
            "Takeover/view/takeoverId: TakeoverController.OnChangedID",
            "Takeover/view/takeoverPassword: TakeoverController.OnChangedPassword",
            "News/Close: UISceneNews.OnClose",
            "Main/Menu: NavigateTo.Navigate", "Main/MainQuestSelection: NavigateTo.Navigate",
            "Main/Icons 0: MainPanelController.OnTapMainCharacter",
            "MainQuestSelection/button_image: MainQuestSelectionController.OnButtonClick",
            "MainQuestSelection/Back: MainQuestSelectionController.OnClickBackButton",
            "ChapterDetailsPopup/Close: PopupUsePolicyButtonController.OnClickCloseButton", "FriendSelect/Back: PopupUsePolicyButtonController.OnClickCloseButton",
            "QuestConfirmation/StartBattleButton: QuestConfirmationController.OnClickStartQuest",
            "QuestConfirmation/AbilityButton: QuestConfirmationController.OnClickAbilityButton",
            "QuestConfirmation/Left: QuestConfirmationController.OnClickLeftArrow", "QuestConfirmation/Right: QuestConfirmationController.OnClickRightArrow",
            "QuestConfirmation/Back: QuestConfirmationController.OnClickBackButton",
            "Album/ScenarioSelection: NavigateTo.Navigate", "PopupAbility/Close: PopupAbilityScene.OnClickClose",
            "Menu/Takeover: TakeoverButton.OnClick",
            "Menu/TakeoverSetting: MenuNavigateTo.OnClick",
            "Menu/Album: NavigateTo.Navigate", "Album/AlbumCardOverview: NavigateTo.Navigate",
            "Main/News: NavigateTo.Navigate", "Main/PresentBox: NavigateTo.Navigate", "Menu/News: NewsButton.OnClick",
            "Menu/Profile: MenuNavigateTo.OnClick", "Menu/PresentBox: MenuNavigateTo.OnClick", "Menu/ItemTop: MenuNavigateTo.OnClick",
            "Menu/Settings: MenuNavigateTo.OnClick",
            "NewsDetails/BackBtn: UISceneNewsDetails.OnBack", "NewsDetails/Close: UISceneNewsDetails.OnClose",
            "Profile/Back: ProfileController.OnClickBackButton",
            "Profile/ChangeName: ProfileController.OnClickProfileChangeButton true",
            "Profile/ChangeComment: ProfileController.OnClickProfileChangeButton false",
            "Settings/OK: SettingsController.OnOkAction", "Settings/Cancel: SettingsController.OnClickCancelButton",
            "Settings/Default: SettingsController.OnDefaultAction",
            "Settings/view/bgm_slider: SettingsView.OnBgmValueChanged", "Settings/view/se_slider: SettingsView.OnSeValueChanged",
            "Settings/view/voice_slider: SettingsView.OnVoiceValueChanged", "Settings/view/bgm_mute: SettingsView.OnBgmMute",
            "Settings/view/se_mute: SettingsView.OnSeMute", "Settings/view/voice_mute: SettingsView.OnVoiceMute",
            "PushLimits/pushLimitCardParam/BaseCard: CardView.PortraitTap", "PushLimits/MaterialCards 0: CardView.PortraitTap",
            "PushLimits/pushLimitsEnabledButton: PushLimitsController.PushLimits", "PushLimits/Fusion: PushLimitsController.GotoFusion",
            "PushLimits/Upgrade: PushLimitsController.GotoUpgrade",
            "Fusion/mainCardView/userCard: FusionController.GoToSelectBase", "Fusion/Materials: FusionController.GoToSelectMaterial",
            "Fusion/BtnSelectCard: FusionController.ChangeFusionCard", "Fusion/BtnSelectItem: FusionController.ChangeFusionItem",
            "Fusion/fusionView/startFusion: FusionController.ExecuteFusion", "Fusion/fusionView/recommendButton: FusionController.SelectRecommend",
            "Fusion/PushLimits: FusionController.GotoPushlimits", "Fusion/Upgrade: FusionController.GotoUpgrade",
            "FusionSelectBase/Sort: UISceneFusionSelectBase.SortButton", "FusionSelectMaterial/Sort: UISceneFusionSelectMaterial.SortButton",
            "FusionSelectMaterial/confirmButton: FusionSelectMaterialController.ConfirmButton",
            "FusionSelectMaterial/CancelAll: FusionSelectMaterialController.CancelMaterialCardSelectionAll",
            "FusionSelectMaterialItem/OK: FusionSelectMaterialItemController.ConfirmButton",
            "FusionSelectMaterialItem/CancelAll: FusionSelectMaterialItemController.CancelMaterialItemSelectionAll",
            "TakeoverSetting/view/okButton: TakeoverSettingController.OnClickOk",
            "TakeoverSetting/view/takeoverPassword: TakeoverSettingController.OnChangedPassword",
            "TakeoverSetting/view/confPassword: TakeoverSettingController.OnChangedPasswordConf",
            "TakeoverSetting/Cancel: TakeoverSettingController.OnClickCancel",
            "TakeOverSettingFinish/OK: TakeoverSettingFinishController.OnClickOKButton",
            "TakeOverConf/OK: TakeoverConfController.OnClickOK",
            "TakeOverConf/Cancel: TakeoverConfController.OnClickCancel",
            "Menu/Friend: MenuNavigateTo.OnClick",
            "Friend/List: FriendScene.OnList", "Friend/Apply: FriendScene.OnApply", "Friend/Approval: FriendScene.OnApproval", "Friend/Search: FriendScene.OnSearch",
            "FriendOverview/Friend: NavigateTo.Navigate", "FriendOutgoingOverview/Friend: NavigateTo.Navigate", "FriendIncomingOverview/Friend: NavigateTo.Navigate",
            "UserSearchResult/Friend: NavigateTo.Navigate",
            "UserSearchResult/errorDialog/Close: UserSearchController.OnClickCloseErrorDialog",
            "UserSearchResult/errorDialog/ReSearch: UserSearchController.OnClickReSearchErrorDialog",
            "PresentBox/limitedToggle: PresentListController.DisplayLimiteds", "PresentBox/unlimitedToggle: PresentListController.DisplayUnlimiteds",
            "PresentBox/Filter: PresentListController.OnAbstraction", "PresentBox/ReceiveAll: PresentListController.OnReceiveClick",
            "PresentBoxPopup/OK: PresentSortController.OnOk", "PresentBoxPopup/Cancel: PresentSortController.OnCancel",
            "ComebackBonus/core/tap_button: ComebackCore.onTap",
            "Shop/StaminaRecovery: UI.Panels.Shop.StaminaRecoveryButton.Display", "Shop/BattleStaminaRecovery: UI.Panels.Shop.BattleStaminaRecoveryButton.Display",
            "Shop/CardExtension: UI.Panels.Shop.CardExtensionButton.Display", "Shop/AddArmorExtension: UI.Panels.Shop.AddArmorExtensionButton.Display",
            "ItemTop/ItemOverview: NavigateTo.Navigate", "ItemTop/ItemSell: NavigateTo.Navigate", "ItemOverview/ItemTop: NavigateTo.Navigate",
            "ItemSell/ItemTop: NavigateTo.Navigate", "ItemSell/Sell: ItemSellScene.OnSell",
            "ItemUseConf/OK: PopupItemUseConfScene.OnClickOKButton", "ItemUseConf/Cancel: PopupItemUseConfScene.OnClickCancelButton",
            "PopupSelectItem/OK: PopupSelectItemController.OnClickOKButton", "PopupSelectItem/Cancel: PopupSelectItemController.OnClickCancelButton",
            "PopupSelectItem/drop_mana/drop: PopupSelectItemController.OnValueChaged",
            "ItemSellConfirm/OK: ItemSellConfirmController.OnClickOKButton", "ItemSellConfirm/Cancel: ItemSellConfirmController.OnClickCancelButton",
            "AddArmor/Make: AddArmorScene.GoToAddArmorMake", "AddArmor/Fusion: AddArmorScene.GoToAddArmorFusion",
            "AddArmor/Overview: AddArmorScene.GoToAddArmorOverview", "AddArmor/PushLimits: AddArmorScene.GoToAddArmorPushLimits",
            "AddArmor/Sell: AddArmorScene.GoToAddArmorSell",
            "AddArmorOverview/Sort: AddArmorOverviewController.OnClickSort",
            "AddArmorSort/OK: UI.Panels.AddArmor.AddArmorSort.OnClickOkButton", "AddArmorSort/Cancel: UI.Panels.AddArmor.AddArmorSort.OnClickCancelButton",
            "AddArmorMake/CraftButton: AddArmorMakeController.OnClickCraftButton",
            "AddArmorMakePopup/okButton: AddArmorMakePopupController.OnClickNext", "AddArmorMakePopup/cancelButton: AddArmorMakePopupController.OnClickTop",
            "AddArmorMakeDetails/Close: PopupUsePolicyButtonController.OnClickCloseButton",
            "AddArmorFusion/mainEnhancedView/mainCard: AddArmorFusionController.ToCardSelect", "AddArmorFusion/Materials: AddArmorFusionController.ToMaterialSelect",
            "AddArmorFusion/fusion_view/startFusion: AddArmorFusionController.Apply", "AddArmorFusion/fusion_view/recommendButton: AddArmorFusionController.SelectRecommendCards",
            "AddArmorFusion/PushLimits: AddArmorFusionController.GotoAddArmorPushlimits",
            "AddArmorFusionSelectMaterial/Sort: AddArmorFusionSelectMaterialController.OnClickSort", "AddArmorFusionSelectMaterial/OK: AddArmorFusionSelectMaterialController.Apply",
            "AddArmorFusionSelectMaterial/CancelAll: AddArmorFusionSelectMaterialController.CancelAddArmorMaterialSelectionAll",
            "AddArmorFusionResult/OK: AddArmorFusionResultScene.OnClickOk",
            "AddArmorPushLimits/BaseCard: CardView.PortraitTap", "AddArmorPushLimits/MaterialCard: CardView.PortraitTap",
            "AddArmorPushLimits/pushLimitsEnabledButton: AddArmorPushLimitsController.PushLimits", "AddArmorPushLimits/Fusion: AddArmorPushLimitsController.GotoAddArmorFusion",
            "AddArmorPushLimitsSelectCard/Sort: AddArmorPushLimitsSelectBaseController.OnClickSort",
            "AddArmorSelectCardSell/controller/btnConfirm: AddArmorSelectCardSellController.Apply", "AddArmorSelectCardSell/Sort: AddArmorSelectCardSellController.OnClickSort",
            "AddArmorSelectCardSell/Back: AddArmorSelectCardSellController.OnClickBack",
            "AddArmorSelectCardSell/CancelAll: AddArmorSelectCardSellController.CancelAddArmorMaterialSelectionAll",
            "PartyFormation/PartyFormationMain: PartyFormationScene.GoToPartyFormationMain", "PartyFormation/CardOverview: PartyFormationScene.GoToCardOverview",
            "PartyFormation/CardUpgrade: PartyFormationScene.GoToCardUpgrade", "PartyFormation/Fusion: PartyFormationScene.GoToFusion",
            "PartyFormation/PushLimits: PartyFormationScene.GoToPushLimits", "PartyFormation/PartySell: PartyFormationScene.GoToPartySell",
            "PartyFormation/AddArmor: PartyFormationScene.GoToAddArmor",
            "PartyFormationMain/Previous: PartyFormationMainController.PreviousDeck", "PartyFormationMain/Next: PartyFormationMainController.NextDeck",
            "PartyFormationMain/SetDeckButton: PartyFormationMainController.SelectCurrentDeck", "PartyFormationMain/Recommend: PartyFormationMainController.OnRecommend",
            "PartyFormationMain/DeckChengeButton: PartyFormationMainController.OpenSetNamePopup", "PartyFormationMain/Back: PartyFormationMainController.OnClickBackButton",
            "PartyFormationMain/changeDeckName/changeDeckNameChangeButton: PartyFormationMainController.OnClickOkChangeDeckName",
            "PartyFormationMain/changeDeckName/changeDeckNameCancelButton: PartyFormationMainController.OnClickCancelChangeDeckName",
            "CharacterCustomize/MainCard/Portrait: DeckCardView.OnCardTap", "CharacterCustomize/MainCard/Placeholder: DeckCardView.OnCardTap",
            "CharacterCustomize/MainCard/Portrait: DeckCardView.OnCardLongTap hold", "CharacterCustomize/Back: CharacterCustomizeScene.OnBack",
            "CharacterCustomize/Commit: CharacterCustomizeController.CommitCards", "CharacterCustomize/Recommend: CharacterCustomizeController.OnRecommend",
            "CharacterCustomize/Subs: CharacterCustomizeController.OnSubsSelection",
            "CharacterCustomize/CancelSelectionAllButton: CharacterCustomizeController.CancelSubCardSelectionAll",
            "MainCharSelection/Back: MainCharSelectionController.OnBack", "MainCharSelection/Sort: MainCharSelectionController.OnSort",
            "MultipleSubSelection/Back: MainCharSelectionController.OnBack", "MultipleSubSelection/OK: MainCharSelectionController.AcceptCards",
            "MultipleSubSelection/Sort: MainCharSelectionController.OnSort", "MultipleSubSelection/CancelAll: MainCharSelectionController.CancelSubCardSelectionAll",
            "AddArmorSelect/Back: AddArmorSelectController.OnBack", "AddArmorSelect/Sort: AddArmorSelectController.OnSort",
            "CardOverview/Sort: CardOverviewScene.SortButton", "CardOverview/paramChanger: ParamChanger.OnChange",
            "CharacterSortPopup/OK: CharacterSortScene.OnClickOkButton", "CharacterSortPopup/Cancel: CharacterSortScene.OnClickCancelButton",
            "CharacterDetails/Lock: CharacterDetailsController.OnLock", "CharacterDetails/UnLock: CharacterDetailsController.OnUnLock",
            "CharacterDetails/Sound: CharacterDetailsController.OnSound", "CharacterDetails/Detail: CharacterDetailsController.OnDetail",
            "CharacterDetails/Back: PopupUsePolicyButtonController.OnClickCloseButton",
            "CharacterDetails/info/BtStatus: CharacterDetailsStatusView.OnButtonClickStatus",
            "CharacterDetails/info/BtSpecial: CharacterDetailsStatusView.OnButtonClickSpecial",
            "CharacterDetails/info/BtAbility: CharacterDetailsStatusView.OnButtonClickAbility",
            "PartyFormationRecommended/OK: PatyRcommendController.OnOk", "PartyFormationRecommended/Cancel: PatyRcommendController.OnCancel",
            "PartyFormationRecommended/statusHp: UIStyleBannerApplyer.set_Hilite", "PartyFormationRecommended/statusAttack: UIStyleBannerApplyer.set_Hilite",
            "PartyFormationRecommended/statusDefence: UIStyleBannerApplyer.set_Hilite", "PartyFormationRecommended/statusAgirity: UIStyleBannerApplyer.set_Hilite",
            "PartyFormationRecommended/attributeBalance: UIStyleBannerApplyer.set_Hilite", "PartyFormationRecommended/attributeAttack: UIStyleBannerApplyer.set_Hilite",
            "PartyFormationRecommended/attributeDefence: UIStyleBannerApplyer.set_Hilite", "PartyFormationRecommended/attributeTechnical: UIStyleBannerApplyer.set_Hilite",
            "PartyFormationRecommended/attributeSupport: UIStyleBannerApplyer.set_Hilite", "PartyFormationRecommended/attributeJamming: UIStyleBannerApplyer.set_Hilite",
            "Gacha/view/leftBannerArrow: GachaTopController.OnClickLeftArrow", "Gacha/view/rightBannerArrow: GachaTopController.OnClickRightArrow",
            "Gacha/view/leftArrow: GachaTopController.OnClickLeftArrowRecommend", "Gacha/view/rightArrow: GachaTopController.OnClickRightArrowRecommend",
            "Gacha/view/Bunner: GachaTopController.OnClickBanner", "Gacha/view/MainCard: GachaTopController.OnTapRecommend",
            "Gacha/view/MainCard: GachaTopController.OnLongTapRecommend hold", "Gacha/view/Rates: GachaTopController.OnClickGachaCardOverview",
            "Gacha/view/Notice: GachaTopController.OnClickDisclamier", "Gacha/confirmDialog/OK: GachaTopController.OnClickConfirmOkButton",
            "Gacha/confirmDialog/Cancel: GachaTopController.OnClickConfirmCancelButton",
            "Gacha/view/Footer/NormalSet/SingleGo: GachaTopController.OnClickOneShotButton", "Gacha/view/Footer/NormalSet/ContinueGo: GachaTopController.OnClickContinuanceButton",
            "Gacha/view/Footer/StepUpSet/Draw: GachaTopController.OnPlayStepUp",
            "Gacha/view/Footer/BoxSet/BoxSingleGo: GachaTopController.OnClickOneShotButtonBox", "Gacha/view/Footer/BoxSet/BoxContinueGo: GachaTopController.OnClickContinuanceButtonBox",
            "GachaResult/Continue: GachaResultController.OnClickOnceAgain", "GachaResult/confirmDialog/OK: GachaResultController.OnClickConfirmOkButton",
            "GachaResult/confirmDialog/Cancel: GachaResultController.OnClickConfirmCancelButton", "GachaResult/Close: PopupUsePolicyButtonController.OnClickCloseButton",
            "GachaResult10/Continue: GachaResult10Controller.OnClickOnceAgain", "GachaResult10/confirmDialog/OK: GachaResult10Controller.OnClickConfirmOkButton",
            "GachaResult10/confirmDialog/Cancel: GachaResult10Controller.OnClickConfirmCancelButton", "GachaResult10/Close: PopupUsePolicyButtonController.OnClickCloseButton",
            "GachaOverview/Close: PopupUsePolicyButtonController.OnClickCloseButton",
            // The exchange market and the shop.
            "Shop/Market: NavigateTo.Navigate", "Shop/ShopBuyItem: NavigateTo.Navigate",
            "Shop/Disclaimer1: ShopController.NavigateDisclaimer1", "Shop/Disclaimer2: ShopController.NavigateDisclaimer2",
            "MarketItem/Back: MarketItemScene.BackButton", "MarketSelectValue/OK: MarketSelectValueController.OnClickOkButton",
            "MarketSelectValue/Cancel: MarketSelectValueController.OnClickCancelButton",
            "MarketSelectValue/view/exchangeNumDropdown: MarketSelectValueController.OnValueChangedExchangeNum",
            "MarketExchangeFinish/PresentBox: MarketExchangeFinishController.GotoPresentBox", "MarketExchangeFinish/Close: MarketExchangeFinishController.OnClose",
            // Card upgrade.
            "CardUpgrade/BaseCard: CardView.PortraitTap", "CardUpgrade/startUpgradeButton: CardUpgradeController.CardUpgrade",
            // Card sell.
            "PartySell/btnConfirm: PartySellController.Apply", "PartySell/Recommend: PartySellController.SelectRecommendCards",
            "PartySell/CancelAll: PartySellController.CancelCardSelectionAll", "PartySell/Sort: PartySellScene.SortButton",
            // Album.
            "AlbumCardDetails/view/GrayStrip 0: AlbumCardDetailsController.OnClickScenarioTag 0",
            "AlbumCardDetails/view/GrayStrip 1: AlbumCardDetailsController.OnClickScenarioTag 1",
            "AlbumCardDetails/view/GrayStrip 2: AlbumCardDetailsController.OnClickScenarioTag 2",
            "AlbumCardDetails/ConfPopup/OK: AlbumCardDetailsController.OnClickOkButton", "AlbumCardDetails/ConfPopup/Cancel: AlbumCardDetailsController.OnClickCancelButton",
            "AlbumCardDetails/view/backButton: AlbumCardDetailsController.OnClickBackButton",
            // events: raid
            "RaidEventTop/BossTab: RaidEventTopController.onClickBossBtn", "RaidEventTop/HelpTab: RaidEventTopController.onClickHelpBtn",
            "RaidEventTop/Detail: RaidEventTopController.onClickDescriptionBtn", "RaidEventTop/History: RaidEventTopController.onClickHistoryBtn",
            "RaidEventDetail/Back: PopupUsePolicyButtonController.OnClickCloseButton", "RaidEventHistory/Back: PopupUsePolicyButtonController.OnClickCloseButton",
            "RaidEventMissonConf/Back: RaidEventMissionConfController.OnClickBackButton", "RaidEventMissonConf/view_/StartBattleButton: RaidEventMissionConfController.OnClickStartBtn",
            "RaidEventMissonConf/view_/AbilityButton: RaidEventMissionConfController.OnClickAbilityButton", "RaidEventMissonConf/view_/Left: RaidEventMissionConfView.OnClickLeftArrow",
            "RaidEventMissonConf/view_/Right: RaidEventMissionConfView.OnClickRightArrow", "RaidEventMissonConf/BEMissingWarningPanel/Shop: RaidEventMissionConfController.OnClickShopButton",
            "RaidEventMissonConf/BEMissingWarningPanel/Item: RaidEventMissionConfController.OnClickItemButton",
            "RaidEventMissonConf/BEMissingWarningPanel/Close: RaidEventMissionConfController.OnClickCloseButton", "RaidEventResult/RaidEventTop: RaidEventResultController.ToRaidEventMain",
            // events: legion
            "LegionEventTop/mainView/event_button: LegionEventTopController.OnClickToEvent", "LegionEventTop/Detail: LegionEventTopController.OnClickDetailButton",
            "LegionEventTop/Reward: LegionEventTopController.OnClickToReward", "LegionEventDetail/Back: PopupUsePolicyButtonController.OnClickCloseButton",
            "LegionEventLegionSelect/Back: LegionEventBattleLegionSelectController.OnClickBackButton",
            "LegionEventPlayerSelect/Back: LegionEventBattlePlayerSelectController.OnClickBackButton", "LegionEventReward/Back: LegionEventRewardController.OnClickBackButton",
            "LegionEventReward/RankingTab: LegionEventRewardController.OnClickRankingButton", "LegionEventReward/PointTab: LegionEventRewardController.OnClickRewardButton",
            "LegionEventBattleConf/Back: LegionEventBattleConfController.OnClickBackButton", "LegionEventBattleConf/View/StartBattleButton: LegionEventBattleConfController.OnClickBattleStart",
            "LegionEventBattleConf/View/AbilityButton: LegionEventBattleConfController.OnClickAbilityButton", "LegionEventBattleConf/View/Left: LegionEventBattleConfView.OnClickLeftArrow",
            "LegionEventBattleConf/View/Right: LegionEventBattleConfView.OnClickRightArrow", "LegionEventBattleConf/BEMissingWarningPanel/Shop: LegionEventBattleConfController.OnClickShopButton",
            "LegionEventBattleConf/BEMissingWarningPanel/Item: LegionEventBattleConfController.OnClickItemButton",
            "LegionEventBattleConf/BEMissingWarningPanel/Close: LegionEventBattleConfController.OnClickCloseButton",
            "LegionEventBattleResult/Back: LegionEventBattleResultController.OnClickBackButton",
            // events: drop, point
            "PointEventTop/PointReward: PointEventTopController.GotoPointReward", "PointEventTop/Ranking: PointEventTopController.GotoRanking",
            "PointEventReachReward/Back: PointEventReachRewardController.BackButton", "PointEventRankingReward/Back: PointEventRankingRewardController.BackButton",
        };

        /// <summary>
        /// Toggle groups of a prefab: "Id/path of a ToggleGroup: toggle name, ..." where each toggle is "field=Name" or "field": the
        /// toggle that the group's sibling field made is named as in the prefab (the code reads the name) and joins the group; "none"
        /// lets the group have no toggle on (the prefab's allowSwitchOff).
        /// </summary>
        private static readonly string[] ToggleGroups =
        {
            "AddArmorSort/sort/group1: Obtain=ToggleObtainOrder Rarity=ToggleRarity PushLimits=TogglePushLimits Level=ToggleLevel",
            "AddArmorSort/sort/group2: Upper=ToggleUpper Lower=ToggleLower",
            "CharacterSortPopup/group1: Obtain=ToggleObtainOrder Rarity=ToggleRarity Level=ToggleLevel Hp=ToggleStrength Attack=ToggleAttack "
                + "Deffence=ToggleDefense Agility=ToggleSpeed Friendship=ToggleMind",
            "CharacterSortPopup/group2: Upper=ToggleUpper Lower=ToggleLower",
            "Settings/view/autoGroup: buttle_auto_toggle_on buttle_auto_toggle_off", "Settings/view/aeGroup: ae_toggle_on ae_toggle_off",
            "Settings/view/beGroup: be_toggle_on be_toggle_off", "Settings/view/eventGroup: event_toggle_on event_toggle_off",
            "PresentBox/Tabs: limitedToggle unlimitedToggle",
            "PartyFormationRecommended/statusGroup: none statusHp statusAttack statusDefence statusAgirity",
            "PartyFormationRecommended/attributeGroup: none attributeBalance attributeAttack attributeDefence attributeTechnical attributeSupport attributeJamming",
            "PresentBoxPopup/group: all=ToggleAll card=ToggleCard item=ToggleItem coin=ToggleLinkCoin friendpoint=ToggleFriendPoints stone=TogglePaidCoin",
        };

        /// <summary>The effect prefabs that a screen clones: "Class.field: effect" (Effects' builder), kept inactive in the screen.</summary>
        private static readonly string[] EffectPrefabs =
        {
            "PushLimitsProductionScene.rebirth_scene: Rebirth", "FusionProductionScene.extend_scene: Extend",
            "CardUpgradeProductionScene.card_upgrade_scene: Awakening", // card upgrade
        };

        /// <summary>Buttons that the prefab holds switched off: "Id/path" (a tab that is chosen at first).</summary>
        private static readonly string[] Unpressable =
        {
            "Fusion/BtnSelectCard",
        };

        /// <summary>
        /// References that a screen's prefab sets by hand, set after the fill: "path Class.member: path ..." (a list or an
        /// array takes each path given), paths as in Inside.
        /// </summary>
        private static readonly string[] Links =
        {
            "MainQuestSelection MainQuestSelectionController.questToggleList: MainQuestSelection/MainQuestTab MainQuestSelection/CharQuestTab MainQuestSelection/EventQuestTab",
            "ScenarioSelection ScenarioListController.questToggleList: ScenarioSelection/MainQuestTab ScenarioSelection/CharQuestTab ScenarioSelection/EventQuestTab",
            "Shop/StaminaRecovery UI.Panels.Shop.StaminaRecoveryButton.shopSceneObject: Shop", "Shop/BattleStaminaRecovery UI.Panels.Shop.BattleStaminaRecoveryButton.shopSceneObject: Shop",
            "Shop/CardExtension UI.Panels.Shop.CardExtensionButton.shopSceneObject: Shop", "Shop/AddArmorExtension UI.Panels.Shop.AddArmorExtensionButton.shopSceneObject: Shop",
            // Armaments: the limit break's material slot.
            "AddArmorPushLimits AddArmorPushLimitsController.MaterialCard: AddArmorPushLimits/MaterialCard",
        };

        /// <summary>The quest tabs of the quest list and the album, "Id": each tab's toggle shows its list, one at a time.</summary>
        private static readonly string[] QuestTabs =
        {
            "MainQuestSelection", "ScenarioSelection",
        };

        /// <summary>
        /// A quest row's difficulty badges (each with its number), attribute icons and mission marks, saved switched off: the row
        /// switches on its own.
        /// </summary>
        internal const string QuestRowMarks = "more_easy: off, more_easy/Text: Text, easy: off, easy/Text: Text, normal: off, normal/Text: Text, "
            + "hard: off, hard/Text: Text, very_hard: off, very_hard/Text: Text, extream: off, extream/Text: Text, att_all: off, att_atk: off, att_bar: off, "
            + "att_def: off, att_jam: off, att_sup: off, att_tec: off, mission_clear_1: off, mission_clear_2: off, mission_clear_3: off";

        /// <summary>
        /// Prefabs that a class's field holds (a list's row, a player to clone): "Class.field ...: parts" (or
        /// "Class/object.field" for the object of that name), parts as in Lists ("path: component classes", "." the root);
        /// a "Class.Method" or "Class.Method(argument)" among the classes is the object's click ("hold=Class.Method" its
        /// long tap), wired to that method of the nearest such component as the prefab's saved event is ("full": the
        /// object covers the screen; "off": the object is saved switched off; "Out=off": its animator's Out trigger ends with it off);
        /// a "Class.field" among them: that field of the nearest such component holds the object's component of its type.
        /// The novel player's shake boxes are the player, its images and its text.
        /// </summary>
        private static readonly string[] Templates =
        {
            "QuestListView.prefab: .: DropDown LayoutElement RectTransform, Title: Text, clear: Image, new: Image, Camp: Text, Subtitle: Text, "
                + "Chapters: ChapterListView, Header: DropDown.ToggleExpansion",
            "QuestListView/CharQuestListView.prefab: .: DropDown LayoutElement RectTransform, Title: Text, clear: Image, new: Image, Camp: Text, Subtitle: Text, "
                + "Chapters: CharacterListView, Header: DropDown.ToggleExpansion",
            "ChapterListView.prefab CharacterListView.prefab: .: ChapterElement ChapterElement.Navigate, Details: ChapterElement.ToChapterDetails, " + QuestRowMarks,
            "UISceneChapterDetailsPopup.itemTemplate: .: ChapterDetailsPopupView",
            "FriendSelectView.friendCardPrefab: .: FriendSelectCardView FriendSelectCardView.GoToMainCharSelection, user_level: Text",
            "DeckViewQuestConfirmation.CardInfoPrefab DeckViewQuestConfirmation.CardInfoPrefabMain DeckViewQuestConfirmation.CardInfoPrefabSub1 "
                + "DeckViewQuestConfirmation.CardInfoPrefabSub2 DeckView.CardInfoPrefab DeckView.CardInfoPrefabMain DeckView.CardInfoPrefabSub1 "
                + "DeckView.CardInfoPrefabSub2: .: CardStats",
            "DeckViewQuestConfirmation.CardPrefab DeckView.CardPrefab: .: DeckCardView, Portrait: DeckCardView.OnCardTap hold=DeckCardView.OnCardLongTap, "
                + "Placeholder: DeckCardView.OnPlaceholderTap, button: DeckCardView.OnButtonTap",
            "FriendScene.friendSearchPanelPrefab UserSearchController.friendSearchPanelPrefab: .: FriendSearchPanel, mainObject/userInput: InputField FriendSearchPanel.userInput, "
                + "mainObject/Search: FriendSearchPanel.OnClickSearchButton, mainObject/Cancel: FriendSearchPanel.OnClickCancelButton, "
                + "searchSelfIdErrorObject/Close: FriendSearchPanel.OnClickCloseButton",
            "FriendView.friendCardPrefab: .: FriendCardView, buttonRequest: FriendCardView.CancelFriend",
            "FriendOutgoingView.friendCardPrefab: .: FriendCardView, buttonRequest: FriendCardView.CancelRequest",
            "FriendIncomingView.friendCardPrefab: .: FriendCardView, cardImage: hold=FriendCardView.LongTapRequest, "
                + "buttonRequest: FriendCardView.AcceptRequest, Decline: FriendCardView.DeclineRequest",
            "UserSearchView.friendCardPrefab UserSearchView.friendIncomingPrefab: .: FriendCardView, cardImage: hold=FriendCardView.LongTapRequest, "
                + "buttonRequest: FriendCardView.SendRequest",
            "PresentListController.presentTemplate: .: PresentView, messageText: Text, quantityText: Text, limitText: Text, receiveBt: Button",
            "ComebackCore.item_template: Card: Image, Text: Text",
            "ItemOverviewScene.itemTemplate: label: Text, .: Button",
            "ItemSellScene.itemTemplate: .: ItemSellListItem ItemSellListItem.OnClick, name_: Text, count_: Text, price_: Text, sell_value_: Text",
            "ItemSellConfirmView.item_template: .: ItemSellConfirmListItem, name_: Text, value_: Text",
            "AddArmorGridView.CardTemplate AddArmorSelectGridView.CardTemplate AddArmorSelectCardSellView.CardTemplate: .: AddArmorGridCard, Trigger: AddArmorGridCard.Tap",
            "CardsGrid.cardTemplate FusionSelectMaterialCardsGrid.cardTemplate FusionSelectMaterialItemGrid.cardTemplate PartySellCardsGrid.cardTemplate "
                + "PushLimitsCardsGrid.cardTemplate: .: GridCard GridCard.Tap, Main: Image, Sub: Image",
            "AlbumCardOverviewGridView.cardPrefab: .: AlbumCardView AlbumCardView.Tap",
            "AddArmorMakeController.template: .: EnhancedArmamentView EnhancedArmamentView.InvokeSelect hold=EnhancedArmamentView.InvokeLongTap",
            "ScenarioController.novelPlayerPrefab TutorialScenarioController.novelPlayerPrefab: .: DigitalNovelPlayer RectTransform, "
                + "imageOrigin: RectTransform, dialogueOrigin: RectTransform, background: BackgroundInterface RectTransform, "
                + "restorePanel: NovelInterface Animator, logPopup: NovelInterface Animator off Out=off, logPopup/logOrigin: NovelLog ScrollRect, "
                + "logPopup/logOrigin/contentTemplate: Text, logPopup/Close: DigitalNovelPlayer.ToggleLog, "
                + "Tap: NovelSkipper NovelSkipper.Skip DigitalNovelPlayer.OnNormalTap full, SkipToMarker: DigitalNovelPlayer.SkipToNextMarker, "
                + "FastForward: DigitalNovelPlayer.FastForward(4), NormalSpeed: DigitalNovelPlayer.FastForward(1), LogButton: DigitalNovelPlayer.ToggleLog, "
                + "Close: DigitalNovelPlayer.OnCloseButton, replayButton: ReplayNovelAudio ReplayNovelAudio.Toggle",
            "ScenarioListView.prefab: .: DropDown LayoutElement RectTransform, Title: Text, clear: Image, new: Image, Subtitle: Text, "
                + "Chapters: ChapterScenarioListView, Header: DropDown.ToggleExpansion",
            "ChapterScenarioListView.prefab: .: ScenarioChapterElement ScenarioChapterElement.Navigate, " + QuestRowMarks,
            "DigitalNovelPlayer.imagePrefab: .: NovelImage Image Canvas RectTransform", "DigitalNovelPlayer.dialoguePrefab: .: NovelDialogue Text",
            "DigitalNovelPlayer.audioClipPrefab: .: NovelAudio",
            "UserCardGridView.CardTemplate: .: UserCardGridCard, Trigger: UserCardGridCard.Tap hold=UserCardGridCard.LongTap, num/Text: Text",
            "CardOverviewGrid.cardTemplate: .: GridCard, Portrait: Image CardView.PortraitTap hold=CardView.LongTap",
            "CardUpgradeCardsGrid.cardTemplate: .: GridCard GridCard.Tap hold=CardView.LongTap, Portrait: Image", // card upgrade
            // The exchange market and the shop.
            "PurchaseScene.itemTemplate: .: ShopBuyItemView ShopBuyItemView.BuyRequest",
            "PurchaseScene.popupAgeConfScene: .: PopupAgeConfScene PopupAgeConfController PopupAgeConfView, year: InputField, month: InputField, day: InputField, "
                + "OK: PopupAgeConfView.OnClickOk, Cancel: PopupAgeConfView.OnClickCancel",
            "PurchaseScene.popupAgeConfResultScene: .: PopupAgeConfResultScene PopupAgeConfResultController PopupAgeConfResultView, "
                + "OK: PopupAgeConfResultView.OnClickOk, Cancel: PopupAgeConfResultView.OnClickCancel",
            "PurchaseScene.shopBuyConfScene: .: ShopBuyConfScene ShopBuyConfController ShopBuyConfView, OK: ShopBuyConfController.onClickOkButton, "
                + "Cancel: ShopBuyConfController.onClickCancelButton",
            "PurchaseScene.popupParentConsentConfScene: .: PopupParentConsentConfScene PopupParentConsentConfController PopupParentConsentConfView, "
                + "OK: PopupParentConsentConfController.OnClickOk, Cancel: PopupParentConsentConfController.OnClickCancel",
            "PurchaseScene.popupMessage: .: PopupScene PopupController, view: PopupView, view/buttonsContainer/OkBt: PopupButton PopupButton.Click",
            // events: raid
            "RaidEventTopController.bossTemplate: .: RaidEventTopListItemView RaidEventTopListItemView.TransitionMissionConf, button_: Button, button2_: Button",
            "RaidEventHistoryController.Template: .: RaidEventTopListItemView",
            // events: legion
            "LegionEventTopController.itemTemplate LegionEventBattleLegionSelectController.itemTemplate: .: LegionEventTopView, tag: Button, rank_text/rank: Text",
        };

        /// <summary>The parameters that a ParamChanger cycles through and the label it shows for each (its prefab's data).</summary>
        private static readonly string ParamLabels = "Level=Level Hp=HP Atk=Attack Def=Defense Vel=Agility FriendShip=Friendship Overlap=Limit";

        /// <summary>Arrays (or lists) of art that a class reads by index: "Class.field: count" blank placeholders.</summary>
        private static readonly string[] ArtArrays =
        {
            "SplashAnim.clip: 20", "MainPanelController.eventButtonImages: 4", "SpendConfirmPanel.titleSpriteList: 6",
            "GachaTopView.rea_image: 8",
        };

        /// <summary>The range of sliders: "Id/path: min max".</summary>
        private static readonly string[] Sliders =
        {
            "Settings/view/bgm_slider: 0 100", "Settings/view/se_slider: 0 100", "Settings/view/voice_slider: 0 100",
            "Settings/view/graphics_slider: 0 2",
        };

        /// <summary>Text data that a class reads from a TextAsset field: "Class.field: Resources path".</summary>
        private static readonly string[] Texts =
        {
            "DownloadScene.Tips: tips", "DownloadTutorialScene.Tips: tips", "UISceneTutorialLoad.Tips: tips", "UISceneBattleLoad.Tips: tips",
        };

        /// <summary>The footer toggles, Button 1 to 5, and the screen each leads to.</summary>
        private static readonly UIScene.Id[] Footer =
        {
            UIScene.Id.Main, UIScene.Id.PartyFormation, UIScene.Id.AddArmor, UIScene.Id.Gacha, UIScene.Id.Shop,
        };

        /// <summary>
        /// Static field initializers run in the order they appear, so this field has to stay below
        /// every table it takes; placed above them, it would receive nulls. Screens, Overlays,
        /// Footer and ParamLabels are not passed in, because Build and ScreenTable read them
        /// directly.
        /// </summary>
        private static readonly SceneTables Tables = new SceneTables
        {
            Templates = Templates, Parts = Parts, Within = Within, Inside = Inside, QuestTabs = QuestTabs, Links = Links, Lists = Lists,
            PopupButtons = PopupButtons, Clicks = Clicks, ToggleGroups = ToggleGroups, Unpressable = Unpressable, EffectPrefabs = EffectPrefabs,
            ArtArrays = ArtArrays, Sliders = Sliders, Texts = Texts,
        };

        /// <summary>
        /// Order matters here. The panels exist before AddParts, every part is filled before the
        /// UIScenes nested in panels are set to Id None, Dress runs after the fill because its
        /// tables name objects the fill made, and the manager is added once the tree is complete.
        /// Boot registers this method as the builder of the scene "main".
        /// </summary>
        public static void Build()
        {
            // The Templates table is registered before any object of the scene is made.
            Tables.RegisterTemplates();
            // _GAMEUI is the root of the UI tree; Dress, the ParamChangerImage search and
            // SceneRoots all take it.
            GameObject gameUi = Scenes.NewRoot("_GAMEUI");
            // The GraphicRaycaster on this canvas turns taps into UI events. DebugOverlay later
            // hangs its panel under this same object.
            GameObject canvas = Child(gameUi, "Canvas", typeof(Canvas), typeof(GraphicRaycaster), typeof(CanvasGroup), typeof(FusionAnimationManager));
            // Holds every panel, the top bar and the navigation bar as direct children. Its
            // UISceneManager component is added only near the end.
            GameObject managerObject = Child(canvas, "UISceneManager");
            // One panel per table entry. ScreenTable scans the assembly again on every call, so
            // each Build works from a fresh dictionary.
            foreach (var screen in ScreenTable())
            {
                // Each panel is named "Panel - " plus its id, the name that the Find for Main
                // further down relies on. Item2 is never null, because ScreenTable falls back to
                // Controllable.
                GameObject go = Child(managerObject, "Panel - " + screen.Key, screen.Value.Item1, screen.Value.Item2);
                UIScene scene = go.GetComponent<UIScene>();
                // The id comes from the table key, not from the class, so a shared class such as
                // PopupScene serves PopupMessage, GenericPopup and the other popup ids, each on
                // its own panel.
                scene.id = screen.Key;
                // An id passes if its name contains "Popup", its class is PopupScene or derives
                // from it, or it is listed in Overlays. PresentBoxPopup and CharacterSortPopup
                // pass by name, PopupMessage by name and by class, and ItemUseConf and
                // PartyFormationRecommended are listed in Overlays.
                scene.Overlay = screen.Key.ToString().Contains("Popup") || scene is PopupScene || Overlays.Contains(screen.Key);
                if (scene.Overlay)
                {
                    // A popup's backdrop covers the screen below it and takes the taps meant for it.
                    RectTransform backdrop = go.AddComponent<RectTransform>();
                    // Anchors from 0,0 to 1,1 tie the rect to the parent's full area, whatever its
                    // size.
                    backdrop.anchorMin = Vector2.zero;
                    backdrop.anchorMax = Vector2.one;
                    // The Image is the graphic the raycaster hits; the RectTransform alone does
                    // not take taps.
                    go.AddComponent<Image>();
                }
                // Panels start inactive. The later GetComponentsInChildren calls pass true so that
                // they still reach them.
                go.SetActive(false);
            }
            // AddParts runs before the fill, unlike Inside and Within, whose tables name objects
            // that only the fill makes.
            Tables.AddParts(managerObject);
            // The top bar is a sibling of the panels, so the fill loop below treats it as one more
            // part.
            Child(managerObject, "Top bar", Game("TopBarView"), Game("TopBarController"));
            // The footer toggles sit one level down, on an object named "GameObject" that holds
            // FootterNavigateSwitcher under the NavigationBarView object.
            GameObject navigation = Child(Child(managerObject, "Navigation bar", Game("NavigationBarView")), "GameObject", Game("FootterNavigateSwitcher"));
            // One group holds all five toggles, so switching one on switches the previous one off.
            ToggleGroup footerGroup = navigation.AddComponent<ToggleGroup>();
            for (int i = 0; i < Footer.Length; i++)
            {
                // Buttons are named "Button 1" to "Button 5", counting from one, while Footer
                // counts from zero: i = 3 makes "Button 4", which leads to Gacha.
                GameObject button = Child(navigation, "Button " + (i + 1), typeof(Image), typeof(Toggle), typeof(NavigateTo), Game("FootterNavigateTo"));
                // NavigateTo.scene is the screen the button leads to, taken from Footer in the
                // same order.
                button.GetComponent<NavigateTo>().scene = Footer[i];
                Toggle toggle = button.GetComponent<Toggle>();
                // Only Button 1, Main, starts on. isOn is set before the group and the listener
                // are attached, so this first state involves no group and triggers no navigation.
                toggle.isOn = i == 0;
                toggle.group = footerGroup;
                FootterNavigateTo footer = button.GetComponent<FootterNavigateTo>();
                // The bool is dropped, so ToggleNavigate runs on every change. One tap that moves
                // the selection therefore calls it twice: on the button switched on and on the one
                // the group switches off. The local footer is declared inside the loop, so each
                // closure keeps its own button.
                toggle.onValueChanged.AddListener(on => footer.ToggleNavigate());
            }
            // Each screen and bar is its own prefab in the game: its references are filled within it first.
            foreach (Transform part in managerObject.transform)
            {
                // Enumerating a transform yields only its direct children: each panel, the top bar
                // and the navigation bar, never their descendants.
                Prefabs.FillBlankReferences(part.gameObject);
            }
            // A screen's reference to another screen's class is filled with a blank one inside it; it is no screen.
            foreach (UIScene blank in managerObject.GetComponentsInChildren<UIScene>(true).Where(s => s.transform.parent != managerObject.transform))
            {
                // The filter keeps every UIScene that is not directly under the manager object, so
                // the panels themselves keep the ids set above. Passing true reaches those inside
                // inactive panels.
                blank.id = UIScene.Id.None;
            }
            // Runs after the blank UIScenes are set to None, and after the fill whose objects the
            // Within, Inside and Links tables name.
            Tables.Dress(gameUi, managerObject);
            // events: drop, point. The home prefab's switch: home opens each event held now by itself, once a day.
            managerObject.transform.Find("Panel - Main").GetComponent<MainPanelController>().EventFirstShow = true;
            // ParamLabels is parsed again for each ParamChangerImage, so each gets a list of its
            // own. With none in the tree, nothing is parsed.
            foreach (ParamChangerImage image in gameUi.GetComponentsInChildren<ParamChangerImage>(true))
            {
                // Pairs are split on spaces, then on '=': "Atk=Attack" gives type Atk with text
                // "Attack", and "Overlap=Limit" gives type Overlap with text "Limit". A label
                // therefore can hold no space or '='. A name that ParamType lacks makes Enum.Parse
                // throw.
                image.data = ParamLabels.Split(' ').Select(p => p.Split('=')).Select(p => new ParamChangerImage.Data
                {
                    type = (ParamChanger.ParamType)Enum.Parse(typeof(ParamChanger.ParamType), p[0]), text = p[1],
                }).ToList();
            }
            // Added only after the tree, the fill, the dressing and the ids are all in place.
            UISceneManager manager = managerObject.AddComponent<UISceneManager>();
            // Splash is set as the starting screen right after the component is added, before the
            // debug overlay and the scene's other roots exist.
            manager.StartingScene = UIScene.Id.Splash;
            // Puts DebugPanel under the same canvas, makes the DebugMaintenance root and registers
            // the "Novel" scene.
            DebugOverlay.Build(canvas);

            // Growthbeat's manager keeps its own object across loads, and a later copy destroys its own.
            Scenes.NewRoot("GrowthbeatManager").AddComponent<GrowthbeatManager>();
            // _GAMEUI is passed so that the UI camera becomes its child; the other roots are made
            // at the top level.
            SceneRoots(gameUi);
        }

        /// <summary>The roots of a scene of screens beside its UI (this one's and the tutorial's): the top canvas, the cameras, the event system, the managers.</summary>
        internal static void SceneRoots(GameObject gameUi)
        {
            // The canvas over every screen: its filter, off until a confirmation or a request is pending, takes the touches.
            GameObject topCanvas = Scenes.NewRoot("TopCanvas");
            // Sorting order 100 draws this canvas above canvases with a lower order, so the filter
            // covers every screen beneath it.
            topCanvas.AddComponent<Canvas>().sortingOrder = 100;
            // The filter stretches over the whole canvas. With its Image disabled, it neither
            // draws nor takes touches until it is enabled.
            Stretch(Child(topCanvas, "TopFilter", typeof(Image))).GetComponent<Image>().enabled = false;

            // The scene's camera: the production screens find it by its tag and its name, "Camera", and turn it off while they play.
            GameObject mainCamera = Scenes.NewRoot("Camera");
            // Two objects end up named "Camera" and tagged MainCamera: this root and the UI's
            // camera under _GAMEUI.
            mainCamera.tag = "MainCamera";
            mainCamera.AddComponent<Camera>();
            // The UI's camera, which the production screens switch off while their effect plays.
            GameObject uiCamera = Child(gameUi, "Camera", typeof(Camera));
            uiCamera.tag = "MainCamera";
            // Game gives null for a name it cannot resolve, and ?? then falls back to the plain
            // EventSystem.
            Scenes.NewRoot("EventSystem").AddComponent(Game("SafeEventSystem") ?? typeof(EventSystem));
            GameObject managers = Scenes.NewRoot("Managers");
            // The managers are looked up by full name, namespace included. Any name that does not
            // resolve is skipped instead of failing the build.
            foreach (string name in new[] { "Audio.SystemBgmAudioHandler", "Audio.SystemSeAudioHandler", "TopFadeManager", "PopupArchive", "CustomInput.InputManager" })
            {
                Type type = Game(name);
                if (type != null)
                {
                    managers.AddComponent(type);
                }
            }
            // The popups' title art, one blank sprite a title.
            managers.GetComponent<PopupArchive>().titles = Enum.GetValues(typeof(PopupModel.TitleLabel)).Cast<PopupModel.TitleLabel>().Distinct()
                .Select(title => new PopupArchive.Title { label = title, titleSprite = Resources.Load<Sprite>("PopupArchive/" + title) }).ToArray();
        }

        /// <summary>Each screen id with its scene and controller classes, of the screens in the build.</summary>
        public static Dictionary<UIScene.Id, Tuple<Type, Type>> ScreenTable()
        {
            // Filled in three passes: classes matched by their naming rule, then the Screens
            // lines, which overwrite any entry with the same id, then the controller check.
            var table = new Dictionary<UIScene.Id, Tuple<Type, Type>>();
            var ids = new Dictionary<string, UIScene.Id>();
            // Keys are lower-cased so that class names match ids regardless of case. The Where is
            // evaluated as the loop runs, so if two enum names differ only by case, the first one
            // is kept.
            foreach (string n in Enum.GetNames(typeof(UIScene.Id)).Where(n => !ids.ContainsKey(n.ToLowerInvariant())))
            {
                ids[n.ToLowerInvariant()] = (UIScene.Id)Enum.Parse(typeof(UIScene.Id), n);
            }
            // Only concrete UIScene classes in the global namespace are scanned; a class inside a
            // namespace needs a Screens line.
            foreach (Type type in typeof(UIScene).Assembly.GetTypes().Where(t => typeof(UIScene).IsAssignableFrom(t) && !t.IsAbstract && t.Namespace == null))
            {
                // The prefix is checked before the suffix: "UISceneNews" gives "News",
                // "ItemSellScene" gives "ItemSell", and a name with neither is kept whole. A class
                // named exactly "UIScene" gives "", which matches no id.
                string name = type.Name.StartsWith("UIScene") ? type.Name.Substring(7) : type.Name.EndsWith("Scene") ? type.Name.Substring(0, type.Name.Length - 5) : type.Name;
                UIScene.Id id;
                // A class whose stripped name matches no id, in any case, is left out.
                if (ids.TryGetValue(name.ToLowerInvariant(), out id))
                {
                    // The controller is looked up as the stripped name plus "Controller", so
                    // "News" leads to "NewsController". It may be null; the last pass handles
                    // that.
                    table[id] = Tuple.Create(type, Game(name + "Controller"));
                }
            }
            foreach (string line in Screens)
            {
                // "Splash = UISplashScene + SplashAnim" gives ["Splash", "UISplashScene",
                // "SplashAnim"]. A line without '+' gives two parts.
                string[] parts = line.Split('=', '+').Select(p => p.Trim()).ToArray();
                // The bare name UIScene maps straight to the base class.
                Type scene = parts[1] == "UIScene" ? typeof(UIScene) : Game(parts[1]);
                // A line whose scene class does not resolve is skipped, and any entry the scan
                // made for that id stays.
                if (scene != null)
                {
                    // Without an explicit controller, every "Scene" in the class name becomes
                    // "Controller": MainPanelScene gives MainPanelController, PopupScene gives
                    // PopupController, and UIScene gives UIController. Enum.Parse matches case by
                    // default and throws on an id the enum lacks.
                    table[(UIScene.Id)Enum.Parse(typeof(UIScene.Id), parts[0])] = Tuple.Create(scene, parts.Length > 2 ? Game(parts[2]) : Game(parts[1].Replace("Scene", "Controller")));
                }
            }
            // The keys are copied first, so the loop does not enumerate the dictionary it writes
            // to.
            foreach (UIScene.Id id in table.Keys.ToList())
            {
                // A missing controller, or a class that resolved but is not a Controllable, is
                // replaced by plain Controllable, so every entry's Item2 ends up non-null and
                // assignable to Controllable.
                if (table[id].Item2 == null || !typeof(Controllable).IsAssignableFrom(table[id].Item2))
                {
                    table[id] = Tuple.Create(table[id].Item1, typeof(Controllable));
                }
            }
            return table;
        }
    }
}
