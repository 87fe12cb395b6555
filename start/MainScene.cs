using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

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
            "ItemTop = ItemUseScene",
            "ShopBuyItemConf = ShopBuyConfScene",
            "UserSearchResult = UserSearchScene",
            "TutorialLoading = UISceneTutorialLoad",
            "CharacterSortPopup = CharacterSortScene",
            "AddArmorSort = AddArmorSortPopupScene",
            "AddArmorSelectCardSell = AddAromorSelectCardSellScene",
            "AddArmorPushLimitsSelectCard = AddArmorPushLimitsSelectScene",
            "PushLimitsSelectCard = PushLimitsSelectScene",
            "PartyFormationRecommended = PatyRcommendScene",
            "LegionEventLegionSelect = LegionEventBattleLegionSelectScene",
            "LegionEventPlayerSelect = LegionEventBattlePlayerSelectScene",
            "RaidEventMissonConf = RaidEventMissionConfScene",
            "Menu = UIScene",
            "FriendIncomingOverview = FriendIncomingScene + FriendIncomingController",
        };

        /// <summary>
        /// Objects of a screen that the game's code expects to hold more than the class of its field:
        /// "Id/child: component classes" (a NavigateTo leads to the screen the child is named after); a deeper
        /// path names an object that the filled references made.
        /// </summary>
        private static readonly string[] Parts =
        {
            "Splash/overlay: Image BlackOverlay",
            "Maintenance/view/go: RectTransform ScrollRect",
            "Main/Menu: Button NavigateTo",
            "Menu/Takeover: Button TakeoverButton",
            "Menu/TakeoverSetting: Button MenuNavigateTo",
            "News/Close: Button", "TakeoverSetting/Cancel: Button", "TakeOverSettingFinish/OK: Button", "TakeOverConf/OK: Button", "TakeOverConf/Cancel: Button",
            "Menu/Friend: Button MenuNavigateTo", "Friend/List: Button", "Friend/Apply: Button", "Friend/Approval: Button", "Friend/Search: Button",
            "FriendOverview/Friend: Button NavigateTo", "FriendOutgoingOverview/Friend: Button NavigateTo", "FriendIncomingOverview/Friend: Button NavigateTo",
            "UserSearchResult/Friend: Button NavigateTo",
        };

        /// <summary>
        /// Objects that the code finds by name inside a screen's or a bar's filled references: "Id/path: component
        /// classes" ("Top bar/path" for a bar; "full" makes the object cover the screen), made after the fill, each
        /// missing level of the path a new object.
        /// </summary>
        private static readonly string[] Inside =
        {
            "LoginBonus/core/days/number: Text", "LoginBonus/core/days/day: Image", "LoginBonus/core/tap_image: Image",
            "LoginBonus/core/text_panel: Image", "LoginBonus/core/text_panel/Text: Text", "LoginBonus/core/whole_range_button: Image full",
            "Main: RectTransform", "Main/circular_text: RectTransform Text", "Main/giftCounter: Text", "Main/giftCounter/Counter: Image",
            "Main/infoCounter: Text", "Main/infoCounter/Counter: Image",
            "Top bar/expGauge: Scrollbar", "News/itemOrigin/label: Text",
            "Friend/friendSearchPanelPrefab/mainObject/Search: Button", "Friend/friendSearchPanelPrefab/mainObject/Cancel: Button",
            "Friend/friendSearchPanelPrefab/searchSelfIdErrorObject/Close: Button", "UserSearchResult/friendSearchPanelPrefab/mainObject/Search: Button",
            "UserSearchResult/friendSearchPanelPrefab/mainObject/Cancel: Button", "UserSearchResult/friendSearchPanelPrefab/searchSelfIdErrorObject/Close: Button",
            "UserSearchResult/errorDialog/Close: Button", "UserSearchResult/errorDialog/ReSearch: Button", "FriendIncomingOverview/view/friendCardPrefab/Decline: Button",
        };

        /// <summary>
        /// Lists and arrays that a class reads by index: "Class.field: count", then "path: component classes"
        /// of each item's own parts ("." the item itself); an item of a component type is that component on a
        /// new object, its references filled blank.
        /// </summary>
        private static readonly string[] Lists =
        {
            "login_bonus.LoginBounsCore.item_prefab: 7, .: Image, Check-bg: Image, Check-bg/Check: Image",
            "MainPanelController.Icons: 3",
        };

        /// <summary>The buttons of each popup: "Id: labels" (PopupModel.ComponentLabel), in its view's buttons container.</summary>
        private static readonly string[] PopupButtons =
        {
            "PopupMessage: OkBt", "GenericPopup: OkBt", "PopupAlertMessage: OkBt", "PopupFirstAttention: OkBt",
            "PopupMessageQuestion: OkBt CancelBt", "PopupFirstPolicyConf: OkBt CancelBt",
            "PopupMessageClose: CloseBt", "Maintenance: CloseBt", "PopupUsePolicy: CloseBt",
            "Takeover: CancelBt",
        };

        /// <summary>
        /// The screens' buttons whose click (an input field's change) the game's prefabs wire to a method:
        /// "Id/path: Class.Method", the class found on the button or else on the screen, and added to the button
        /// when on neither;
        /// "full" makes the button cover the screen (a tap anywhere).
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
            "Main/Menu: NavigateTo.Navigate",
            "Menu/Takeover: TakeoverButton.OnClick",
            "Menu/TakeoverSetting: MenuNavigateTo.OnClick",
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
            "Friend/friendSearchPanelPrefab/mainObject/Search: FriendSearchPanel.OnClickSearchButton",
            "Friend/friendSearchPanelPrefab/mainObject/Cancel: FriendSearchPanel.OnClickCancelButton",
            "Friend/friendSearchPanelPrefab/searchSelfIdErrorObject/Close: FriendSearchPanel.OnClickCloseButton",
            "UserSearchResult/friendSearchPanelPrefab/mainObject/Search: FriendSearchPanel.OnClickSearchButton",
            "UserSearchResult/friendSearchPanelPrefab/mainObject/Cancel: FriendSearchPanel.OnClickCancelButton",
            "UserSearchResult/friendSearchPanelPrefab/searchSelfIdErrorObject/Close: FriendSearchPanel.OnClickCloseButton",
            "UserSearchResult/errorDialog/Close: UserSearchController.OnClickCloseErrorDialog",
            "UserSearchResult/errorDialog/ReSearch: UserSearchController.OnClickReSearchErrorDialog",
            "FriendOverview/view/friendCardPrefab/buttonRequest: FriendCardView.CancelFriend",
            "FriendOutgoingOverview/view/friendCardPrefab/buttonRequest: FriendCardView.CancelRequest",
            "FriendIncomingOverview/view/friendCardPrefab/buttonRequest: FriendCardView.AcceptRequest",
            "FriendIncomingOverview/view/friendCardPrefab/Decline: FriendCardView.DeclineRequest",
            "UserSearchResult/view/friendCardPrefab/buttonRequest: FriendCardView.SendRequest",
        };

        /// <summary>Arrays of art that a class reads by index: "Class.field: count" blank placeholders.</summary>
        private static readonly string[] ArtArrays =
        {
            "SplashAnim.clip: 20",
        };

        /// <summary>Text data that a class reads from a TextAsset field: "Class.field: Resources path".</summary>
        private static readonly string[] Texts =
        {
            "DownloadScene.Tips: tips", "DownloadTutorialScene.Tips: tips", "UISceneTutorialLoad.Tips: tips",
        };

        /// <summary>
        /// Prefab assets that a class clones, "Class.field": the object filled in for the field is moved off the
        /// screen onto the prefab shelf once the screen's clicks are wired, so that only its copies show.
        /// </summary>
        private static readonly string[] Assets =
        {
            "FriendScene.friendSearchPanelPrefab", "UserSearchController.friendSearchPanelPrefab", "FriendView.friendCardPrefab",
            "FriendOutgoingView.friendCardPrefab", "FriendIncomingView.friendCardPrefab", "UserSearchView.friendCardPrefab",
        };

        /// <summary>The footer toggles, Button 1 to 5, and the screen each leads to.</summary>
        private static readonly UIScene.Id[] Footer =
        {
            UIScene.Id.Main, UIScene.Id.PartyFormation, UIScene.Id.AddArmor, UIScene.Id.Gacha, UIScene.Id.Shop,
        };

        public static void Build()
        {
            GameObject gameUi = Scenes.NewRoot("_GAMEUI");
            GameObject canvas = Child(gameUi, "Canvas", typeof(Canvas), typeof(GraphicRaycaster));
            GameObject managerObject = Child(canvas, "UISceneManager");
            foreach (var screen in ScreenTable())
            {
                GameObject go = Child(managerObject, "Panel - " + screen.Key, screen.Value.Item1, screen.Value.Item2);
                UIScene scene = go.GetComponent<UIScene>();
                scene.id = screen.Key;
                scene.Overlay = screen.Key.ToString().Contains("Popup") || scene is PopupScene;
                if (scene.Overlay)
                {
                    // A popup's backdrop covers the screen below it and takes the taps meant for it.
                    RectTransform backdrop = go.AddComponent<RectTransform>();
                    backdrop.anchorMin = Vector2.zero;
                    backdrop.anchorMax = Vector2.one;
                    go.AddComponent<Image>();
                }
                go.SetActive(false);
            }
            foreach (string part in Parts.Where(p => p.Split(':')[0].Count(c => c == '/') == 1))
            {
                string[] words = part.Split(new[] { '/', ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Transform screenObject = managerObject.transform.Find("Panel - " + words[0]);
                if (screenObject != null)
                {
                    GameObject child = Child(screenObject.gameObject, words[1], words.Skip(2).Select(n => typeof(Image).Assembly.GetType("UnityEngine.UI." + n) ?? Game(n)).ToArray());
                    foreach (NavigateTo navigate in child.GetComponents<NavigateTo>())
                    {
                        navigate.scene = (UIScene.Id)Enum.Parse(typeof(UIScene.Id), words[1]);
                    }
                }
            }
            Child(managerObject, "Top bar", Game("TopBarView"), Game("TopBarController"));
            GameObject navigation = Child(Child(managerObject, "Navigation bar", Game("NavigationBarView")), "GameObject", Game("FootterNavigateSwitcher"));
            for (int i = 0; i < Footer.Length; i++)
            {
                GameObject button = Child(navigation, "Button " + (i + 1), typeof(Image), typeof(Toggle), typeof(NavigateTo), Game("FootterNavigateTo"));
                button.GetComponent<NavigateTo>().scene = Footer[i];
            }
            // Each screen and bar is its own prefab in the game: its references are filled within it first.
            foreach (Transform part in managerObject.transform)
            {
                Prefabs.FillBlankReferences(part.gameObject);
            }
            // A screen's reference to another screen's class is filled with a blank one inside it; it is no screen.
            foreach (UIScene blank in managerObject.GetComponentsInChildren<UIScene>(true).Where(s => s.transform.parent != managerObject.transform))
            {
                blank.id = UIScene.Id.None;
            }
            foreach (string line in Inside)
            {
                string[] sides = line.Split(':');
                string[] words = sides[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Transform at = managerObject.transform;
                string[] path = (Enum.IsDefined(typeof(UIScene.Id), sides[0].Split('/')[0]) ? "Panel - " + sides[0] : sides[0]).Split('/');
                for (int i = 0; i < path.Length && at != null; i++)
                {
                    at = at.Find(path[i]) ?? (i > 0 ? Child(at.gameObject, path[i]).transform : null);
                }
                GameObject target = at != null ? at.gameObject : null;
                foreach (Type type in words.Where(n => n != "full").Select(n => Engine(n) ?? Game(n)).Where(t => target != null && target.GetComponent(t) == null))
                {
                    target.AddComponent(type);
                }
                if (target != null && words.Contains("full"))
                {
                    Stretch(target);
                }
            }
            foreach (string line in Lists)
            {
                string[] items = line.Split(',').Select(p => p.Trim()).ToArray();
                string[] head = items[0].Split(':');
                head = new[] { head[0].Substring(0, head[0].LastIndexOf('.')), head[0].Substring(head[0].LastIndexOf('.') + 1), head[1] };
                FieldInfo field = Game(head[0]).GetField(head[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                Type element = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType.GetGenericArguments()[0];
                foreach (Component owner in gameUi.GetComponentsInChildren(Game(head[0]), true))
                {
                    var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                    for (int i = 0; i < int.Parse(head[2]); i++)
                    {
                        GameObject item = Child(owner.gameObject, head[1] + " " + i);
                        foreach (string[] part in items.Skip(1).Select(p => p.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries)))
                        {
                            Transform at = item.transform;
                            foreach (string name in part[0].Split('/').Where(n => n != "."))
                            {
                                at = at.Find(name) ?? Child(at.gameObject, name).transform;
                            }
                            at.gameObject.AddComponent(Engine(part[1]) ?? Game(part[1]));
                        }
                        list.Add(element == typeof(GameObject) ? (object)item : item.GetComponent(element) ?? item.AddComponent(element));
                        Prefabs.FillBlankReferences(item);
                    }
                    Array array = field.FieldType.IsArray ? Array.CreateInstance(element, list.Count) : null;
                    if (array != null)
                    {
                        list.CopyTo(array, 0);
                    }
                    field.SetValue(owner, array ?? list);
                }
            }
            foreach (string part in Parts.Where(p => p.Split(':')[0].Count(c => c == '/') > 1))
            {
                string[] sides = part.Split(':');
                Transform found = managerObject.transform.Find("Panel - " + sides[0].Trim());
                GameObject target = found != null ? found.gameObject : null;
                foreach (string name in sides[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Where(n => target != null))
                {
                    Type type = Game(name) ?? typeof(Image).Assembly.GetType("UnityEngine.UI." + name) ?? typeof(Image).Assembly.GetType("UnityEngine." + name);
                    if (target.GetComponent(type) == null)
                    {
                        target.AddComponent(type);
                    }
                }
            }
            foreach (string line in PopupButtons)
            {
                string[] words = line.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Transform screenObject = managerObject.transform.Find("Panel - " + words[0]);
                PopupView view = screenObject != null ? screenObject.GetComponentInChildren<PopupView>(true) : null;
                foreach (string label in words.Skip(1).Where(l => view != null && view.buttonsContainer != null))
                {
                    PopupButton button = Child(view.buttonsContainer, label, typeof(Image), typeof(Button), typeof(PopupButton)).GetComponent<PopupButton>();
                    button.label = (PopupModel.ComponentLabel)Enum.Parse(typeof(PopupModel.ComponentLabel), label);
                    button.view = view;
                    button.GetComponent<Button>().onClick.AddListener(button.Click);
                }
            }
            foreach (string line in Clicks)
            {
                string[] words = line.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Transform button = managerObject.transform.Find("Panel - " + words[0]);
                int dot = words[1].LastIndexOf('.');
                Type type = Game(words[1].Substring(0, dot));
                if (button == null || type == null)
                {
                    continue;
                }
                if (words.Length > 2)
                {
                    button = Stretch(button.gameObject);
                }
                if (button.GetComponent<Image>() == null)
                {
                    button.gameObject.AddComponent<Image>();
                }
                Component target = button.GetComponent(type) ?? managerObject.transform.Find("Panel - " + words[0].Split('/')[0]).GetComponentInChildren(type, true) ?? button.gameObject.AddComponent(type);
                var method = type.GetMethod(words[1].Substring(dot + 1), Type.EmptyTypes);
                InputField field = button.GetComponent<InputField>();
                if (field != null)
                {
                    field.onValueChanged.AddPersistentCall(target, method);
                    continue;
                }
                button.GetComponent<Button>().onClick.AddPersistentCall(target, method);
            }
            foreach (string line in ArtArrays)
            {
                string[] words = line.Split(new[] { '.', ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                var field = Game(words[0]).GetField(words[1]);
                foreach (Component owner in gameUi.GetComponentsInChildren(Game(words[0]), true))
                {
                    Type art = field.FieldType.GetElementType();
                    Array items = Array.CreateInstance(art, int.Parse(words[2]));
                    for (int i = 0; i < items.Length; i++)
                    {
                        items.SetValue(Resources.Load(words[0] + "/" + words[1] + i, art), i);
                    }
                    field.SetValue(owner, items);
                }
            }
            foreach (string line in Texts)
            {
                string[] words = line.Split(new[] { '.', ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (Component owner in gameUi.GetComponentsInChildren(Game(words[0]), true))
                {
                    Game(words[0]).GetField(words[1]).SetValue(owner, Resources.Load<TextAsset>(words[2]));
                }
            }
            foreach (string[] words in Assets.Select(line => line.Split('.')))
            {
                foreach (Component owner in gameUi.GetComponentsInChildren(Game(words[0]), true))
                {
                    object value = Game(words[0]).GetField(words[1]).GetValue(owner);
                    GameObject asset = value is Component ? ((Component)value).gameObject : value as GameObject;
                    if (asset != null && asset.transform.IsChildOf(gameUi.transform))
                    {
                        asset.transform.SetParent(Prefabs.NewRoot(asset.name).transform, false);
                    }
                }
            }
            UISceneManager manager = managerObject.AddComponent<UISceneManager>();
            manager.StartingScene = UIScene.Id.Splash;

            GameObject mainCamera = Scenes.NewRoot("Main Camera");
            mainCamera.tag = "MainCamera";
            mainCamera.AddComponent<Camera>();
            Scenes.NewRoot("EventSystem").AddComponent(Game("SafeEventSystem") ?? typeof(EventSystem));
            GameObject managers = Scenes.NewRoot("Managers");
            foreach (string name in new[] { "Audio.SystemBgmAudioHandler", "Audio.SystemSeAudioHandler", "GrowthbeatManager", "TopFadeManager", "PopupArchive" })
            {
                Type type = Game(name);
                if (type != null)
                {
                    managers.AddComponent(type);
                }
            }
        }

        /// <summary>Each screen id with its scene and controller classes, of the screens in the build.</summary>
        public static Dictionary<UIScene.Id, Tuple<Type, Type>> ScreenTable()
        {
            var table = new Dictionary<UIScene.Id, Tuple<Type, Type>>();
            var ids = new Dictionary<string, UIScene.Id>();
            foreach (string n in Enum.GetNames(typeof(UIScene.Id)).Where(n => !ids.ContainsKey(n.ToLowerInvariant())))
            {
                ids[n.ToLowerInvariant()] = (UIScene.Id)Enum.Parse(typeof(UIScene.Id), n);
            }
            foreach (Type type in typeof(UIScene).Assembly.GetTypes().Where(t => typeof(UIScene).IsAssignableFrom(t) && !t.IsAbstract && t.Namespace == null))
            {
                string name = type.Name.StartsWith("UIScene") ? type.Name.Substring(7) : type.Name.EndsWith("Scene") ? type.Name.Substring(0, type.Name.Length - 5) : type.Name;
                UIScene.Id id;
                if (ids.TryGetValue(name.ToLowerInvariant(), out id))
                {
                    table[id] = Tuple.Create(type, Game(name + "Controller"));
                }
            }
            foreach (string line in Screens)
            {
                string[] parts = line.Split('=', '+').Select(p => p.Trim()).ToArray();
                Type scene = parts[1] == "UIScene" ? typeof(UIScene) : Game(parts[1]);
                if (scene != null)
                {
                    table[(UIScene.Id)Enum.Parse(typeof(UIScene.Id), parts[0])] = Tuple.Create(scene, parts.Length > 2 ? Game(parts[2]) : Game(parts[1].Replace("Scene", "Controller")));
                }
            }
            foreach (UIScene.Id id in table.Keys.ToList())
            {
                if (table[id].Item2 == null || !typeof(Controllable).IsAssignableFrom(table[id].Item2))
                {
                    table[id] = Tuple.Create(table[id].Item1, typeof(Controllable));
                }
            }
            return table;
        }

        private static Type Engine(string name)
        {
            return typeof(Image).Assembly.GetType("UnityEngine.UI." + name) ?? typeof(Image).Assembly.GetType("UnityEngine." + name);
        }

        private static Type Game(string name)
        {
            return typeof(UIScene).Assembly.GetType(name);
        }

        // The object covers the screen: a tap anywhere reaches it.
        private static RectTransform Stretch(GameObject go)
        {
            RectTransform rect = go.GetComponent<RectTransform>() ?? go.AddComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            return rect;
        }

        private static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            foreach (Type type in components.Where(t => t != null))
            {
                go.AddComponent(type);
            }
            return go;
        }
    }
}
