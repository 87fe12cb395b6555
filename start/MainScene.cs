using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// The first scene, "main", as the game's code finds it: _GAMEUI/Canvas/UISceneManager holding one object
    /// per screen (its UIScene subclass with its id, and its controller), the top bar and the navigation bar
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
                go.GetComponent<UIScene>().id = screen.Key;
            }
            Child(managerObject, "Top bar", Game("TopBarView"), Game("TopBarController"));
            GameObject navigation = Child(Child(managerObject, "Navigation bar", Game("NavigationBarView")), "GameObject", Game("FootterNavigateSwitcher"));
            for (int i = 0; i < Footer.Length; i++)
            {
                GameObject button = Child(navigation, "Button " + (i + 1), typeof(Image), typeof(Toggle), typeof(NavigateTo), Game("FootterNavigateTo"));
                button.GetComponent<NavigateTo>().scene = Footer[i];
            }
            UISceneManager manager = managerObject.AddComponent<UISceneManager>();
            manager.StartingScene = UIScene.Id.Splash;

            Scenes.NewRoot("EventSystem").AddComponent(Game("SafeEventSystem") ?? typeof(EventSystem));
            GameObject managers = Scenes.NewRoot("Managers");
            foreach (string name in new[] { "SystemBgmAudioHandler", "SystemSeAudioHandler", "GrowthbeatManager", "TopFadeManager" })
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

        private static Type Game(string name)
        {
            return typeof(UIScene).Assembly.GetType(name);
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
