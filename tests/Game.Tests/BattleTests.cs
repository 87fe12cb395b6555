// The battles, run as a returning user runs them from home through the quest confirmation's start: the load, the
// commands through the waves, the result and the friend request, pause and retire, defeat and continue, the resume.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class BattleTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        [Fact]
        public void TheBattleLoadFetchesTheDecksLoadsTheStageAndShowsTheTips()
        {
            var user = Player.AtHome();
            int stamina = (int)user.Status["now_stamina"];
            var log = new List<string>();
            Application.logMessageReceived += (condition, stack, type) => log.Add(condition);
            Sortie.Begin(101);
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.BattleLoad)));
            Assert.Contains("TipsText: ", Touchscreen.Screen());
            Assert.True(Sortie.Commands(), Touchscreen.Screen());
            // The stage scene replaced the first one; the party is the deck's three cards and the helper.
            Assert.Null(GameObject.Find("_GAMEUI"));
            Assert.True(Player.Shows("chapterName: 1-1 The Gate") && Player.Shows("waveCounter: 1/3") && Player.Shows("partyStatus 3/hpText"));
            // The quest's 3 AE halved by the campaign, as the confirmation showed.
            Assert.Equal(stamina - 2, (int)user.Status["now_stamina"]);
            Assert.Equal(1, (int)user.InterruptedMission["current_wave_no"]);
            // The abilities' effects at the start play their animation.
            Assert.DoesNotContain(log, l => l.StartsWith("none animation"));
        }

        [Fact]
        public void ABattleOfThreeWavesIsFoughtWithTheCommandsAndItsResultShown()
        {
            // The chapter before the watchtower cleared; a helper who is no friend yet.
            var user = Player.AtHome(u => u.Missions["102"] = new Newtonsoft.Json.Linq.JArray(1, 0, 0));
            int exp = (int)user.Status["exp"], money = (int)user.Status["money"], cards = user.Cards.Count;
            Sortie.Begin(103, 6);
            Assert.True(Sortie.Commands(60), Touchscreen.Screen());
            // The battle's draws seeded: unseeded, about one run in seven ended before any member had its SP.
            UnityEngine.Random.InitState(103);
            var scene = Sortie.Scene;
            // No special attack without its SP: the button does nothing.
            var actor = scene.GetActiveChara();
            Assert.False(Sortie.Interactable("specialButton"));
            Assert.Null(Touchscreen.Tap("specialButton"));
            Assert.Same(actor, scene.GetActiveChara());
            Assert.False(scene.IsCommandOff());
            // A tap on the other enemy targets it; the attack hits it.
            var enemy = scene.GetEnemyList().Find(e => e != scene.GetTarget());
            Assert.Null(Touchscreen.Tap(enemy.Chara.name));
            Assert.Same(enemy, scene.GetTarget());
            Assert.Null(Touchscreen.Tap("attackButton"));
            Assert.True(Sortie.Commands());
            Assert.True(enemy.Chara.HP < enemy.Chara.MaxHP);
            Assert.Null(Touchscreen.Tap("defenseButton"));
            Assert.True(Sortie.Commands());
            // Twice the speed, and auto mode through the first wave; the next comes from the server.
            Assert.Null(Touchscreen.Tap("2x"));
            Assert.Equal(2f, Time.timeScale);
            Assert.Null(Touchscreen.Tap("Auto"));
            Assert.True(Frames.Until(() => Player.Shows("waveCounter: 2/3"), 60));
            Assert.Equal(2, (int)user.InterruptedMission["current_wave_no"]);
            Assert.Null(Touchscreen.Tap("Auto"));
            // The special attack as soon as one has its SP, skipped; the armament as soon as it can be worn.
            bool special = false;
            Assert.True(Sortie.Fight(() =>
            {
                if (!special && Sortie.Commands(1) && Sortie.Interactable("specialButton"))
                {
                    special = true;
                    Assert.Null(Touchscreen.Tap("specialButton"));
                    Assert.Null(Touchscreen.Tap("playButton"));
                    Assert.True(Frames.Until(() => Sortie.Interactable("skillSkip"), 10));
                    Assert.Null(Touchscreen.Tap("skillSkip"));
                }
                return Player.Shows("userExpText");
            }, 180), Touchscreen.Screen());
            Assert.True(special);
            // The result: the user's and the cards' exp, the money, the drops; the server gave them.
            Assert.True(Player.Shows("userExpText: 取得経験値　10") && Player.Shows("lcPoint: 350") && Player.Shows("thirdCharacter/expValue"));
            Assert.Equal(exp + 10, (int)user.Status["exp"]);
            Assert.Equal(money + 350, (int)user.Status["money"]);
            Assert.Equal(cards + 1, user.Cards.Count);
            Assert.NotNull(user.Missions["103"]);
            Assert.Null(user.InterruptedMission);
            // A tap ends the counting, the next shows the drops' page; then the friend request to the helper.
            Assert.Null(Touchscreen.Tap("expPage"));
            Assert.Null(Touchscreen.Tap("expPage"));
            Assert.True(Frames.Until(() => GameObject.Find("itemPage") != null && Player.Shows("itemList 0/number")));
            Assert.Null(Touchscreen.Tap("itemPage"));
            Assert.True(Frames.Until(() => GameObject.Find("selectPage") != null));
            Assert.Null(Touchscreen.Tap("Request"));
            Assert.True(Frames.Until(() => Player.Shows("errorPageText: 申請しました。")), Touchscreen.Screen());
            Assert.Contains(9006, user.FriendRequests);
            // Leaving the battle: back to the quest list, the next chapter open.
            Assert.Null(Touchscreen.Tap("errorPage"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.MainQuestSelection) && Player.Shows("2-1 Smoke"), 30));
        }

        [Fact]
        public void AQuestsFirstClearLeavesTheBattleOnToItsEndingScenario()
        {
            var user = Player.AtHome();
            Sortie.Begin(102);
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Scenario) && Player.Shows("nameplate: Aoi")), Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("FastForward"));
            Assert.True(Sortie.Commands(60), Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("Auto"));
            Assert.True(Frames.Until(() => Player.Shows("userExpText"), 180), Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("expPage"));
            Assert.Null(Touchscreen.Tap("expPage"));
            Assert.True(Frames.Until(() => GameObject.Find("itemPage") != null));
            Assert.Null(Touchscreen.Tap("itemPage"));
            // The helper is a friend already: no request page; the ending plays and goes on to the quest list.
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Scenario) && Player.Shows("NovelDialogue: The watchtower is in sight."), 30), Touchscreen.Screen());
            Assert.Equal(1, (int)user.Album["1_101_ed"]);
            Assert.Null(Touchscreen.Tap());
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.MainQuestSelection) && Player.Shows("1-3 The Watchtower"), 30), Touchscreen.Screen());
            // The chapter's details mark the tasks the win met: every enemy defeated, and every member kept alive.
            Assert.Null(Touchscreen.Tap("ChapterElement#2/Details"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.ChapterDetailsPopup)));
            var marks = UnityEngine.Object.FindObjectOfType<UISceneChapterDetailsPopup>().butterfies;
            Assert.True(marks[0].gameObject.activeSelf && marks[2].gameObject.activeSelf);
        }

        [Fact]
        public void APausedBattleShowsTheQuestAndGoesOnOrIsRetired()
        {
            var user = Player.AtHome();
            int exp = (int)user.Status["exp"];
            Sortie.Begin(101);
            Assert.True(Sortie.Commands(60));
            Assert.Null(Touchscreen.Tap("pauseButton"));
            Assert.True(Frames.Until(() => Player.Shows("Pause/infomation: Chapter 1: Departure\\n1-1 The Gate")), Touchscreen.Screen());
            // The commands wait while paused: an attack does nothing.
            var actor = Sortie.Scene.GetActiveChara();
            Assert.Null(Touchscreen.Tap("attackButton"));
            Frames.Until(() => false, 1);
            Assert.Same(actor, Sortie.Scene.GetActiveChara());
            // The retire page, back to the menu, and the battle goes on.
            Assert.Null(Touchscreen.Tap("menuPage/Retire"));
            Assert.True(Frames.Until(() => GameObject.Find("retirePage") != null && GameObject.Find("menuPage") == null));
            Assert.Null(Touchscreen.Tap("retirePage/No"));
            Assert.Null(Touchscreen.Tap("Resume"));
            Assert.True(Frames.Until(() => GameObject.Find("Pause") == null));
            Assert.Null(Touchscreen.Tap("attackButton"));
            Assert.True(Frames.Until(() => Sortie.Scene.GetActiveChara() != actor));
            // Retired: lost, nothing gained, back to the quest list.
            Assert.True(Sortie.Commands());
            Assert.Null(Touchscreen.Tap("pauseButton"));
            Assert.Null(Touchscreen.Tap("menuPage/Retire"));
            Assert.Null(Touchscreen.Tap("retirePage/Yes"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.MainQuestSelection), 30), Touchscreen.Screen());
            Assert.Null(user.InterruptedMission);
            Assert.Equal(exp, (int)user.Status["exp"]);
        }

        [Fact]
        public void ADefeatedPartyContinuesForStonesUntilTheyAreShortThenRetires()
        {
            // Stones for one continue; the daily training's reaper is far beyond a new party.
            var user = Player.AtHome(u => u.Stone["possession_value_free"] = 5);
            Sortie.Begin(2002, 1, "EventQuestTab");
            Assert.True(Sortie.Fight(() => Player.Shows("mainObjectText/mainMessage"), 120), Touchscreen.Screen());
            Assert.True(Player.Shows("mainMessage: 星屑石を5個使ってコンティニューしますか？") && Player.Shows("subMessage: 所持数 5 → 0"), Touchscreen.Screen());
            Assert.False(Player.Shows("dialogText") || Player.Shows("purchaseText") || Player.Shows("purchaseSubText"), Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("continueObject/Continue"));
            Assert.True(Frames.Until(() => Player.Shows("dialogText: 所持数 5 → 0")));
            Assert.Null(Touchscreen.Tap("menuOkDialog/OK"));
            // The party back on its feet for the stones the server took.
            Assert.True(Sortie.Commands(30), Touchscreen.Screen());
            Assert.Equal(0, (int)user.Stone["possession_value_free"]);
            Assert.True(Sortie.Scene.GetPlayerList().TrueForAll(p => p.Chara.HP == p.Chara.MaxHP));
            // Beaten again with no stones left: the continue is refused and the shop's stones are offered.
            Assert.True(Sortie.Fight(() => Player.Shows("mainObjectText/mainMessage"), 120), Touchscreen.Screen());
            Assert.True(Player.Shows("subMessage: 星屑石が足りません。\\n購入しますか?"));
            Assert.Null(Touchscreen.Tap("continueObject/Continue"));
            Assert.True(Frames.Until(() => Player.Shows("purchaseText: コンティニューには星屑石が5個必要です。") && Player.Shows("purchaseSubText: あと5個足りません。")), Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("purchaseScene/Back"));
            Assert.Null(Touchscreen.Tap("continueObject/Retire"));
            // The retire page alone: the continue buttons make way for its question.
            Assert.True(GameObject.Find("retireObject") != null && GameObject.Find("continueObject") == null, Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("retireObject/Yes"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.MainQuestSelection), 30), Touchscreen.Screen());
            Assert.Null(user.InterruptedMission);
        }

        [Fact]
        public void ABattleCutOffAfterAWaveIsResumedOnTheNextLoginFromItsSavedState()
        {
            var user = Player.AtHome();
            Sortie.Begin(101);
            Assert.True(Sortie.Fight(() => Player.Shows("waveCounter: 2/3") && Sortie.Commands(1), 120));
            int turn = Sortie.Scene.GetActiveChara() != null ? MelnoZa.MissionTaskManager.Instance.turnCount : 0;
            float hp = Sortie.Scene.GetPlayerList()[0].Chara.HP;
            Player.ResumeCutOffBattle(user);
            // The battle goes on at its second wave with the turn and the party as they were saved.
            Assert.True(Sortie.Commands(60), Touchscreen.Screen());
            Assert.True(Player.Shows("waveCounter: 2/3") && Player.Shows("chapterName: 1-1 The Gate"));
            Assert.Equal(hp, Sortie.Scene.GetPlayerList()[0].Chara.HP);
            Assert.True(MelnoZa.MissionTaskManager.Instance.turnCount >= turn);
            Assert.True(Sortie.Fight(() => Player.Shows("userExpText"), 120), Touchscreen.Screen());
            // The resumed wave's enemies pay once: the three waves' money.
            Assert.True(Player.Shows("lcPoint: 210"), Touchscreen.Screen());
            Assert.Null(user.InterruptedMission);
        }
    }
}
