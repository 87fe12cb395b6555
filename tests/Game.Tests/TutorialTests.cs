// The tutorial as a new user plays it from the title: its scenes built by the start, its novels, its battles driven
// by their scripts, its screens, the step saved on the server and read back after a restart.
using System;
using System.Linq;
using Tutorial;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class TutorialTests : IDisposable
    {
        public TutorialTests()
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", null);
            Player.BootDevice();
            Frames.Until(() => false, 1);
            Touchscreen.Tap();
            Reach(TutorialUIScene.Id.Scenario);
        }

        // The tutorial's download (every bundle) comes first, which takes a while.
        private static void Reach(TutorialUIScene.Id id)
        {
            Assert.True(Frames.Until(() => At(id), 120), Touchscreen.Screen());
        }

        public void Dispose()
        {
            Start.Boot.Stop();
        }

        private static int ServerStep
        {
            get { return Start.Boot.Server.State.Users.Values.Single(u => u.Uuid != null).TutorialStep; }
        }

        private static bool At(TutorialUIScene.Id id)
        {
            TutorialUISceneManager manager = TutorialUISceneManager.instance;
            return manager != null && manager.currentScenes != null && manager.currentScenes.Count > 0 && manager.currentScenes.Peek().id == id;
        }

        private static void ReadNovel(string text)
        {
            Player.Await(() => At(TutorialUIScene.Id.Scenario) && Player.Shows(text));
            while (At(TutorialUIScene.Id.Scenario))
            {
                Touchscreen.Tap("Tap");
                Frames.Until(() => false, 0.5);
            }
        }

        private static GameObject Shown(string name)
        {
            return GameObject.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        private static bool Free(string command)
        {
            return GameObject.FindObjectsOfType<Button>().Any(b => b.name == command && b.gameObject.activeInHierarchy && b.interactable);
        }

        private static bool Arrow(string action)
        {
            return Shown("Arrow " + action) != null;
        }

        // Taps a command (or "enemy": each enemy in turn) until the battle takes it (it waits for the turn's input) and the script goes on.
        private static void Carry(string command, Func<bool> next)
        {
            for (int i = 0; i < 120 && !next(); i++)
            {
                string[] enemies = GameObject.FindObjectsOfType<Transform>().Select(t => t.name).Where(n => n.StartsWith("10") && n.Contains("_BID:")).Distinct().ToArray();
                Touchscreen.Tap(command == "enemy" ? enemies[i % enemies.Length] : command);
                Frames.Until(next, 1);
            }
            Assert.True(next(), command);
        }

        // The first battle's script: each step frees its command alone and points at it, until the player carries it out.
        private static void FightFirstBattle()
        {
            Assert.True(Frames.Until(() => Free("attackButton") && Arrow("Attack"), 60), Touchscreen.Screen());
            Assert.False(Free("defenseButton") || Free("specialButton"));
            Carry("attackButton", () => Arrow("Defence"));
            Assert.False(Arrow("Attack") || Free("attackButton"));
            Carry("defenseButton", () => Arrow("Target"));
            Carry("enemy", () => Arrow("Attack"));
            Carry("attackButton", () => TutorialBootManager.Instance.TutorialSteps != (int)TutorialBootManager.TutorialStep.TS_TITLE_1);
        }

        // The whole tutorial from sign-up, with a restart in the middle: the step kept when the server took the last part
        // is read back, and the tutorial goes on at that part's screen (home for the quest part), not at its opening novel.
        [Fact]
        public void NewUserPlaysTheTutorial()
        {
            ReadNovel("Part 1 of your training");
            Assert.Equal(200, ServerStep);
            FightFirstBattle();
            ReadNovel("Part 2 of your training");
            Player.Await(() => At(TutorialUIScene.Id.Main));
            Assert.Equal(400, ServerStep);
            Player.Await(() => Player.Shows("Panel - Main/circular_text: "));
            FuseCraftAndForm();
            Player.Await(() => PlayerPrefs.GetInt("TutorialStep") == (int)TutorialBootManager.TutorialStep.TS_MISSION_SELECT_1_01);
            EngineLoop.Reset();
            UserLoginManager.Instance.Start_Up = false;
            Start.Boot.Run();
            Player.Await(() => Player.On(UIScene.Id.PopupFirstAttention));
            Touchscreen.Tap("OkBt");
            Player.Await(() => Player.On(UIScene.Id.Splash));
            Frames.Until(() => false, 1);
            Touchscreen.Tap();
            Reach(TutorialUIScene.Id.Main);
            Assert.Equal((int)TutorialBootManager.TutorialStep.TS_MISSION_SELECT_1_01, TutorialBootManager.Instance.TutorialSteps);
            QuestGachaAndName();
        }

        // Taps each path (it must be there) and waits until the tutorial shows that screen.
        private static void Go(TutorialUIScene.Id id, params string[] paths)
        {
            foreach (string path in paths)
            {
                Assert.Null(Touchscreen.Tap(path));
                Frames.Until(() => false, 0.3);
            }
            Player.Await(() => At(id));
        }

        // Steps 2-24 from home: the fusion (a greyed material refused), the armament craft, the party formation
        // (a greyed card refused), each part's step saved on the server, until the step reaches mission select.
        private static void FuseCraftAndForm()
        {
            Go(TutorialUIScene.Id.Fusion, "t_object_fusion_1_01", "Button 2", "character_fusion_1_03", "Fusion");
            Go(TutorialUIScene.Id.FusionSelectBase, "mainCardView/userCard");
            Go(TutorialUIScene.Id.Fusion, "GridCard#1/Portrait");
            Go(TutorialUIScene.Id.FusionSelectMaterial, "Materials", "GridCard#1/Portrait");
            Assert.True(Player.Shows("textSelectedCards: 0/10"));
            Go(TutorialUIScene.Id.Fusion, "GridCard#5/Portrait", "confirmButton");
            Assert.True(Player.Shows("fusionView/grantExp: 400") && Player.Shows("nextLevel: 5"));
            Go(TutorialUIScene.Id.FusionProduction, "startFusion", "okButton");
            Player.Await(() => Touchscreen.Tap() == null && At(TutorialUIScene.Id.Fusion) && Player.Shows("currentLevel: 5"));
            Go(TutorialUIScene.Id.AddArmor, "Panel - Fusion/Back", "Button 3");
            Player.Await(() => ServerStep == 500);
            Go(TutorialUIScene.Id.AddArmorMakePopup, "armor_make_1_02", "Make", "CraftButton", "okButton");
            Go(TutorialUIScene.Id.AddArmorMake, "Next");
            Go(TutorialUIScene.Id.PartyFormationMain, "Button 2", "partyFormation_1_01", "PartyFormationMain");
            Player.Await(() => ServerStep == 600);
            Go(TutorialUIScene.Id.MainCharSelection, "TutorialDeckCardView#3/Portrait", "TutorialUserCardGridCard#2/Trigger");
            Go(TutorialUIScene.Id.PartyFormationMain, "TutorialUserCardGridCard#1/Trigger");
            Go(TutorialUIScene.Id.AddArmorSelect, "TutorialDeckCardView#2/button");
            Go(TutorialUIScene.Id.PartyFormationMain, "TutorialAddArmorGridCard#1/Trigger");
            TutorialData data = TutorialBootManager.Instance.tutorial_data;
            Assert.Equal(new[] { 1, 3, 6 }, data.party_data.Select(p => p.card_master_id).ToArray());
            Assert.Equal(new[] { 1, 2, 0 }, data.party_data.Select(p => p.add_armor_id).ToArray());
            Go(TutorialUIScene.Id.Main, "Button 1");
            Assert.Equal((int)TutorialBootManager.TutorialStep.TS_MISSION_SELECT_1_01, TutorialBootManager.Instance.TutorialSteps);
            Player.Await(() => ServerStep == 700);
        }

        // Steps 25-39 from home: the quest, its helper and confirmation, the second battle (its script frees the special
        // after an attack), the novel after it, the tutorial gacha's draw, the name entry (an empty name refused), then the
        // main game's login and download to home.
        private static void QuestGachaAndName()
        {
            Go(TutorialUIScene.Id.MainQuestSelection, "t_object_mission_select_1_01", "MainQuestSelection");
            Go(TutorialUIScene.Id.FriendSelect, "ChapterElement");
            Go(TutorialUIScene.Id.QuestConfirmation, "tutorial_mission_select_1_04", "FriendSelectCardView#1");
            Assert.Null(Touchscreen.Tap("StartBattleButton"));
            Assert.True(Frames.Until(() => Free("attackButton") && Arrow("Attack"), 60), Touchscreen.Screen());
            Carry("attackButton", () => Arrow("Special"));
            Assert.False(Free("attackButton"));
            Carry("specialButton", () => Shown("playButton") != null);
            Carry("playButton", () => !Arrow("Special"));
            Carry("attackButton", () => TutorialBootManager.Instance.TutorialSteps != (int)TutorialBootManager.TutorialStep.TS_BATTLE_2_03);
            ReadNovel("Part 3 of your training");
            Player.Await(() => At(TutorialUIScene.Id.Main));
            Player.Await(() => ServerStep == 900);

            Go(TutorialUIScene.Id.Gacha, "t_object_gasha_1_01", "Button 4");
            Go(TutorialUIScene.Id.GachaProduction, "tutorial_gasha_1_02", "SingleGo");
            Frames.Until(() => false, 3);
            Assert.Null(Touchscreen.Swipe("Arrow0", "up"));
            for (int i = 0; i < 30 && !Frames.Until(() => At(TutorialUIScene.Id.GachaResult), 1); i++)
            {
                Touchscreen.Tap();
            }
            Player.Await(() => At(TutorialUIScene.Id.GachaResult));
            GameServer.User user = Start.Boot.Server.State.Users.Values.Single(u => u.Uuid != null);
            Assert.Contains(user.Cards, c => (int)c["card_masters_id"] == 11);
            Go(TutorialUIScene.Id.Gacha, "OK");
            Go(TutorialUIScene.Id.Main, "Button 1");
            Player.Await(() => ServerStep == 1000);

            Go(TutorialUIScene.Id.PopupInput, "t_object_end_1_01");
            Go(TutorialUIScene.Id.PopupMessage, "OkBt");
            Go(TutorialUIScene.Id.PopupInput, "OkBt");
            Assert.Null(Touchscreen.Type("textField", "Hero"));
            Assert.Null(Touchscreen.Tap("OkBt"));
            Player.Await(() => Player.On(UIScene.Id.LoginBonus));
            Assert.Equal("Hero", user.Name);
            Assert.Equal(9999, user.TutorialStep);
            Assert.Equal(1, PlayerPrefs.GetInt("tutorial_end"));
            Assert.Equal(-1, PlayerPrefs.GetInt("TutorialStep", -1));
            Assert.True(Frames.Until(() => Touchscreen.Tap() == null && Frames.Until(() => Player.On(UIScene.Id.News), 1), 30), Touchscreen.Screen());
        }
    }

    [Collection("EngineLoop")]
    public class TutorialRulesTests
    {
        // The step order: each local step belongs to the server step of its part, in the tutorial's order.
        [Fact]
        public void EachStepBelongsToItsPartInOrder()
        {
            var boot = new GameObject("boot").AddComponent<TutorialBootManager>();
            var parts = new[] { -1, 0, 1, 2, 11, 12, 17, 18, 24, 25, 30, 31, 32, 38, 39 }.Select(step =>
            {
                boot.TutorialSteps = step;
                return boot.TutorialStepConnect();
            }).ToArray();
            Assert.Equal(new[] { -1, 200, 300, 400, 400, 500, 500, 600, 600, 700, 700, 800, 900, 900, 1000 }, parts);
            boot.Destroy();
        }

        // The battle script frees one command a step and goes on only when that command is carried out; past its end every command is free.
        [Fact]
        public void BattleScriptGoesOnOnlyWithItsStepsCommand()
        {
            var script = new Tutorial.Battle.TutorialScript { steps = { Tutorial.Battle.TutorialScript.ActionId.Attack, Tutorial.Battle.TutorialScript.ActionId.Target } };
            Assert.Equal(new[] { Tutorial.Battle.TutorialScript.ActionId.Attack }, script.Arrows().ToArray());
            Assert.False(script.Done(Tutorial.Battle.TutorialScript.ActionId.Defence));
            Assert.True(script.Done(Tutorial.Battle.TutorialScript.ActionId.Attack));
            Assert.Equal(new[] { Tutorial.Battle.TutorialScript.ActionId.Target }, script.FreeCommands().ToArray());
            Assert.True(script.Done(Tutorial.Battle.TutorialScript.ActionId.Target));
            Assert.Empty(script.Arrows());
            Assert.Equal(5, script.FreeCommands().Count);
            Assert.False(script.Done(Tutorial.Battle.TutorialScript.ActionId.Attack));
        }
    }
}
