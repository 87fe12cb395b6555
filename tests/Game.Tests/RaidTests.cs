// The raid event, run as a returning user runs it from home's raid button: the user's bosses with their timers and
// the others' help requests, a discard, a help request, a boss fought to its result, the battle refused for want of
// battle stamina, the history; a raid battle cut off and resumed on the next login.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class RaidTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        private static int Rows(string list)
        {
            Transform origin = GameObject.Find("Panel - RaidEventTop").transform.Find(list);
            return origin.Cast<Transform>().Count(t => t.gameObject.activeSelf);
        }

        [Fact]
        public void TheRaidTopListsBossesAndRequestsThenABossIsFoughtToItsResult()
        {
            // One battle stamina point, which comes back only after ten minutes.
            var user = Player.AtHome(u => { u.Status["now_battle_stamina"] = 1; u.Status["previous_recovery_time_battle_stamina"] = Start.Boot.Server.State.UnixNow; });
            var state = Start.Boot.Server.State;
            Sortie.OpenEvent(3);
            Player.Await(() => Player.On(UIScene.Id.RaidEventTop) && Rows("boss/bossOrigin") == 2);
            Assert.True(Player.Shows("name_: Iron Colossus") && Player.Shows("name_: Frost Wyrm") && Player.Shows("time_: 01:3"));
            // The others' requests; the one already defeated is left out.
            Assert.Null(Touchscreen.Tap("HelpTab"));
            Player.Await(() => Rows("help/helpOrigin") == 2);
            Assert.True(Player.Shows("user_: Aoi") && Player.Shows("user_: Ren") && !Player.Shows("user_: Mio"));
            Assert.Null(Touchscreen.Tap("BossTab"));
            // The boss no one has fought is discarded.
            Assert.Null(Touchscreen.Tap("RaidEventTopListItemView#1/button_"));
            Player.Await(() => Player.On(UIScene.Id.PopupMessageQuestion));
            Assert.Null(Touchscreen.Tap("OkBt"));
            Player.Await(() => Player.On(UIScene.Id.RaidEventTop) && Rows("boss/bossOrigin") == 1);
            // Help asked for the other, whose time is nearly out: its row goes when its timer runs out.
            JToken wyrm = state.RaidBosses.Single(b => (int)b["user_masters_id"] == user.Id && (int)b["withdrawal_flag"] == 0 && (int)b["event_raid_boss_masters_id"] == 2
                                                      && DateTime.ParseExact((string)b["limit_datetime"], "yyyy-MM-dd HH:mm:ss", null) > state.Now);
            wyrm["limit_datetime"] = state.Now.AddSeconds(4).ToString("yyyy-MM-dd HH:mm:ss");
            Assert.Null(Touchscreen.Tap("RaidEventTopListItemView/button2_"));
            Player.Await(() => Player.On(UIScene.Id.PopupMessageQuestion));
            Assert.Null(Touchscreen.Tap("OkBt"));
            Player.Await(() => Player.On(UIScene.Id.PopupMessage));
            Assert.True((bool)wyrm["relief"]);
            Assert.Equal("1:" + wyrm["id"], PlayerPrefs.GetString("raid_help"));
            Assert.Null(Touchscreen.Tap("OkBt"));
            Player.Await(() => Player.On(UIScene.Id.RaidEventTop) && Rows("boss/bossOrigin") == 1);
            Player.Await(() => Rows("boss/bossOrigin") == 0);

            // Aoi's boss fought to its defeat: the join and MVP rewards, no finder's.
            Assert.Null(Touchscreen.Tap("HelpTab"));
            Player.Await(() => Rows("help/helpOrigin") == 2);
            Assert.Null(Touchscreen.Tap("RaidEventTopListItemView#1"));
            Player.Await(() => Player.On(UIScene.Id.RaidEventMissonConf) && Player.Shows("hp_num: 400"));
            int money = (int)user.Status["money"];
            Assert.Null(Touchscreen.Tap("StartBattleButton"));
            Assert.True(Sortie.Commands(60), Touchscreen.Screen());
            Assert.Equal(0, (int)user.Status["now_battle_stamina"]);
            Assert.True(Sortie.Fight(() => Player.On(UIScene.Id.RaidEventResult) && Player.Shows("joinCount"), 240), Touchscreen.Screen());
            Assert.True(Player.Shows("hp_num: 0") && Player.Shows("joinCount: x500") && Player.Shows("mvpCount: x5") && !Player.Shows("dicoverCount: x"), Touchscreen.Screen());
            Assert.Equal(money + 500, (int)user.Status["money"]);
            Assert.Null(user.RaidTemporary);

            // Back at the top, the next battle is refused: no battle stamina left.
            Assert.Null(Touchscreen.Tap("Panel - RaidEventResult/RaidEventTop"));
            Player.Await(() => Player.On(UIScene.Id.RaidEventTop));
            Assert.Null(Touchscreen.Tap("HelpTab"));
            Player.Await(() => Rows("help/helpOrigin") == 1);
            Assert.Null(Touchscreen.Tap("RaidEventTopListItemView"));
            Player.Await(() => Player.On(UIScene.Id.RaidEventMissonConf) && Player.Shows("boss_name: Frost Wyrm"));
            Assert.Null(Touchscreen.Tap("StartBattleButton"));
            Frames.Until(() => false, 1);
            Assert.True(GameObject.Find("BEMissingWarningPanel") != null && Player.On(UIScene.Id.RaidEventMissonConf), Touchscreen.Screen());

            // The history: the bosses the user fought that are over, the defeated one and the user's whose time ran out.
            Assert.Null(Touchscreen.Tap("Panel - RaidEventMissonConf/Back"));
            Player.Await(() => Player.On(UIScene.Id.RaidEventTop));
            Assert.Null(Touchscreen.Tap("History"));
            Player.Await(() => Player.On(UIScene.Id.RaidEventHistory) && Player.Shows("RaidEventTopListItemView#3"));
            Assert.True(Player.Shows("#1/name_: Iron Colossus") && Player.Shows("#1/hp_: 0") && Player.Shows("#2/name_: Frost Wyrm"), Touchscreen.Screen());
        }

        [Fact]
        public void ARaidBattleCutOffIsResumedOnTheNextLoginWithoutItsStaminaSpentAgain()
        {
            var user = Player.AtHome();
            Sortie.OpenEvent(3);
            Player.Await(() => Player.On(UIScene.Id.RaidEventTop) && Rows("boss/bossOrigin") == 2);
            Assert.Null(Touchscreen.Tap("HelpTab"));
            Player.Await(() => Rows("help/helpOrigin") == 2);
            Assert.Null(Touchscreen.Tap("RaidEventTopListItemView#1"));
            Player.Await(() => Player.On(UIScene.Id.RaidEventMissonConf) && Player.Shows("hp_num: 400"));
            Assert.Null(Touchscreen.Tap("StartBattleButton"));
            Assert.True(Sortie.Commands(60), Touchscreen.Screen());
            int stamina = (int)user.Status["now_battle_stamina"];
            Player.ResumeCutOffBattle(user);
            Assert.True(Sortie.Commands(60), Touchscreen.Screen());
            Assert.True(Player.Shows("questName: Lv.10 Iron Colossus") && Player.Shows("hpValue: 400"), Touchscreen.Screen());
            Assert.Equal(stamina, (int)user.Status["now_battle_stamina"]);
            Assert.True(Sortie.Fight(() => Player.On(UIScene.Id.RaidEventResult) && Player.Shows("joinCount: x500"), 240), Touchscreen.Screen());
            Assert.Null(user.RaidTemporary);
        }
    }
}
