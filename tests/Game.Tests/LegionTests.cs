// The legion event, run as a returning user runs it from home's legion button: the legion allotted on the first
// visit, its top, details and rewards, the opponent legions ranked by their points and a legion's players; a player
// fought from the battle's confirmation, cut off, resumed on the next login and won for its points; and the
// rank rule of the opponents' list.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class LegionTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        [Fact]
        public void TheLegionIsAllottedThenItsTopRewardsOpponentsAndPlayersShow()
        {
            var user = Player.AtHome();
            Sortie.OpenEvent(4);
            // No legion yet and the event open: the one with the fewest members is allotted.
            Player.Await(() => Player.On(UIScene.Id.LegionEventTop) && Player.Shows("legion_name: Crimson Banner"));
            Assert.Equal(1, Start.Boot.Server.State.LegionOf[user.Id]);
            Assert.True(Player.Shows("team_point: 1200") && Player.Shows("team_rank: 1"));
            Assert.Null(Touchscreen.Tap("Panel - LegionEventTop/Reward"));
            Player.Await(() => Player.On(UIScene.Id.LegionEventReward) && Player.Shows("itemTemplateRanking#2/rankNumLower: 3"));
            Assert.Null(Touchscreen.Tap("PointTab"));
            Assert.True(Player.Shows("itemTemplatePersonal#3/value: 5"), Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("Panel - LegionEventReward/Back"));
            Player.Await(() => Player.On(UIScene.Id.LegionEventTop));
            // The others, two of them tied, and the extra legion; a legion's players with their leaders.
            Assert.Null(Touchscreen.Tap("event_button"));
            Player.Await(() => Player.On(UIScene.Id.LegionEventLegionSelect) && Player.Shows("LegionEventTopView#4/legion_name: Wandering Mercenaries"));
            Assert.True(Player.Shows("#1/rank_text/rank: 2") && Player.Shows("#2/rank_text/rank: 2") && Player.Shows("#3/rank_text/rank: 4"), Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("LegionEventTopView#1/tag"));
            Player.Await(() => Player.On(UIScene.Id.LegionEventPlayerSelect) && Player.Shows("itemTemplate#2/player_name: Ren"));
            Assert.True(Player.Shows("itemTemplate#1/player_name: Aoi") && Player.Shows("itemTemplate#1/legion_name: Azure Banner"));
        }

        [Fact]
        public void APlayerIsFoughtFromItsConfirmationCutOffResumedAndWonForThePointsOfItsLegion()
        {
            var user = Player.AtHome();
            Sortie.OpenEvent(4);
            Player.Await(() => Player.On(UIScene.Id.LegionEventTop));
            Assert.Null(Touchscreen.Tap("event_button"));
            Player.Await(() => Player.On(UIScene.Id.LegionEventLegionSelect) && Player.Shows("LegionEventTopView#4"));
            Assert.Null(Touchscreen.Tap("LegionEventTopView#1/tag"));
            Player.Await(() => Player.On(UIScene.Id.LegionEventPlayerSelect) && Player.Shows("itemTemplate#2/player_name: Ren"));
            Assert.Null(Touchscreen.Tap("itemTemplate#2/tag"));
            Player.Await(() => Player.On(UIScene.Id.LegionEventBattleConf) && Player.Shows("target_deck_slot 0/skill_name: Paralyze Shot"));
            int stamina = (int)user.Status["now_battle_stamina"];
            Assert.Null(Touchscreen.Tap("StartBattleButton"));
            Assert.True(Sortie.Commands(60), Touchscreen.Screen());
            Player.ResumeCutOffBattle(user);
            Assert.True(Sortie.Commands(60), Touchscreen.Screen());
            Assert.Equal(stamina - 1, (int)user.Status["now_battle_stamina"]);
            Assert.True(Sortie.Fight(() => Player.On(UIScene.Id.LegionEventBattleResult), 240), Touchscreen.Screen());
            // Ren's Azure Banner corrects the battle's 100 points by its 110%: the user's and the user's legion's.
            Assert.True(Player.Shows("target_user_name: Ren") && Player.Shows("PointText: 110Pt"), Touchscreen.Screen());
            Assert.Equal(110, Start.Boot.Server.State.LegionUserPoints[user.Id]);
            Assert.Equal(1310, (int)Start.Boot.Server.State.Legion["legions"][0]["total_point"]);
            Assert.Null(user.LegionTemporary);
        }

        [Fact]
        public void BeforeTheEventOpensALegionIsChosenFromTheList()
        {
            // The clock moved back into the legion term's announcement, before its opening, as README's day=-5000.
            var user = Player.AtHome(u => Start.Boot.Server.State.Day = -5000);
            Sortie.OpenEvent(4);
            Player.Await(() => Player.On(UIScene.Id.LegionEventTop) && Player.Shows("LegionEventTopView#4/legion_name"));
            Assert.False(Start.Boot.Server.State.LegionOf.ContainsKey(user.Id));
            Assert.False(UnityEngine.GameObject.Find("Panel - LegionEventTop").transform.Find("mainView/event_button").gameObject.activeSelf);
            string name = UnityEngine.GameObject.Find("LegionEventTopView").GetComponent<LegionEventTopView>().legion_name.text;
            Assert.Null(Touchscreen.Tap("LegionEventTopView#1/tag"));
            Assert.True(Player.Shows("conf_dialog/legion_name: 本当に「" + name), Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("conf_dialog/OkButton"));
            Player.Await(() => Player.Shows("selected_view/legion_name: " + name));
            Assert.Equal(name, (string)Start.Boot.Server.State.Legion["legions"].Single(l => (int)l["event_team_legion_masters_id"] == Start.Boot.Server.State.LegionOf[user.Id])["name"]);
        }

        private static int[] Ranks(int own, params int[] points)
        {
            var model = new LegionEventBattleLegionSelectModel();
            model.init(new Dictionary<string, object>
            {
                ["legion_point"] = own, ["user_point"] = 0, ["extra_legion_list"] = new List<object>(),
                ["legion_info_list"] = points.Select(p => (object)new Dictionary<string, object> { ["event_team_legion_masters_id"] = p, ["average_level"] = 1,
                    ["correction_value"] = 100, ["name"] = "L" + p, ["flame_file_name"] = "f", ["total_point"] = p }).ToList(),
            });
            return model.legion_info.Select(l => l.rank).ToArray();
        }

        [Fact]
        public void OpponentsAreRankedAmongTheLegionsWithTheUsersOwnCounted()
        {
            Assert.Equal(new[] { 1, 3, 4 }, Ranks(80, 100, 60, 50));
            // A tie with the user's legion shares its rank; those below come after both.
            Assert.Equal(new[] { 1, 2, 4 }, Ranks(80, 100, 80, 50));
            Assert.Equal(new[] { 2, 2, 4 }, Ranks(120, 90, 90, 40));
        }
    }
}
