// The drop and point events, run as a returning user runs them: home opens each event held now by itself once a day
// with its opening scenario once and its description page; the event buttons lead to the event's quests; a drop
// event quest's enemies drop its items; a point event quest earns points that its top and rewards show; after the
// event's close its ending scenario plays once.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class EventTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        private static string WebPage()
        {
            return UnityEngine.Object.FindObjectsOfType<UniWebView>().Last().LoadedUrls.Last();
        }

        // From home, the event button of that type, then the quest at that place in the quest list's event tab, a helper
        // and the start, to the battle's result.
        private static void Quest(int buttonIndex, int group)
        {
            Assert.Null(Touchscreen.Tap("eventButtonParent/eventButtonOrigin#" + buttonIndex));
            Player.Await(() => Player.On(UIScene.Id.MainQuestSelection) && Player.Shows("EventQuestTab: [on]"));
            Assert.Null(Touchscreen.Tap("EventQuestListView/origin/DropDown(Clone)#" + group + "/Chapters/origin/ChapterElement"));
            Player.Await(() => Player.On(UIScene.Id.FriendSelect) && Player.Shows("FriendSelectCardView"));
            Assert.Null(Touchscreen.Tap("FriendSelectCardView#1"));
            Player.Await(() => Player.On(UIScene.Id.QuestConfirmation));
            Assert.Null(Touchscreen.Tap("StartBattleButton"));
            Assert.True(Sortie.Fight(() => Player.Shows("userExpText"), 180), Touchscreen.Screen());
        }

        [Fact]
        public void HomeOpensEachHeldEventOnceWithItsOpeningScenarioOnceAndItsPage()
        {
            Player.AtHome(null, 1, 2);
            Player.Await(() => Player.On(UIScene.Id.Scenario) && Player.Shows("NovelDialogue: Every win scores points in the Point Rush."));
            Assert.Null(Touchscreen.Tap());
            Player.Await(() => Player.On(UIScene.Id.PointEventTop) && Player.Shows("view/startDate: 2020/01/01"));
            Assert.EndsWith("/event/html/point_001_b.html", WebPage());
            Assert.Equal(1, PlayerPrefs.GetInt("EVENT_1_1_0"));
            // Home again: the next event held now, the drop event, with its own opening scenario and page.
            Assert.Null(Touchscreen.Tap("Button 1"));
            Player.Await(() => Player.On(UIScene.Id.Scenario) && Player.Shows("NovelDialogue: The vault doors open for the Drop Rush."));
            Assert.Null(Touchscreen.Tap());
            Player.Await(() => Player.On(UIScene.Id.DropEventTop) && Player.Shows("view/time: 23:59まで"));
            Assert.EndsWith("/event/html/drop_001_b.html", WebPage());
            // Each event held now has been opened today (the raid event earlier, as the user's home set it up).
            Assert.Empty(EventTermManager.Instance.GetFirstShow());
        }

        [Fact]
        public void TheDropEventButtonLeadsToItsQuestWhoseEnemiesDropItsItems()
        {
            var user = Player.AtHome();
            int medals = (int)user.Items.Single(i => (int)i["item_type_masters_id"] == 10 && (int)i["masters_id"] == 1)["possession_number"];
            Quest(2, 2);
            // The drops on the result's item page.
            Assert.Null(Touchscreen.Tap("expPage"));
            Assert.Null(Touchscreen.Tap("expPage"));
            Player.Await(() => GameObject.Find("itemPage") != null);
            Assert.True(Player.Shows("questName: Drop Rush") && Player.Shows("itemList 0/number: 2") && Player.Shows("itemList 2/number: 1"));
            Assert.Equal(medals + 4, (int)user.Items.Single(i => (int)i["item_type_masters_id"] == 10 && (int)i["masters_id"] == 1)["possession_number"]);
            Assert.NotNull(user.Missions["4001"]);
        }

        [Fact]
        public void APointEventQuestEarnsPointsThatItsTopAndRewardsShowAndTheEndingPlaysOnceAfterTheClose()
        {
            var user = Player.AtHome(u => u.Status["now_stamina"] = 40);
            Quest(1, 1);
            Player.Await(() => Player.Shows("eventPoint: 150 pt"));
            Assert.Equal(150, user.EventPoints[1]);
            // The reach reward of 100 points is in the present box.
            Assert.Single(user.Presents, p => (int)p["present_message_masters_id"] == 6 && (int)p["quantity"] == 5000);

            // Back to the quest list, then home, which opens the point event's top when it has not been opened today (as
            // on the next day): its opening scenario first, then the points and the rank among the rivals.
            Assert.Null(Touchscreen.Tap("expPage"));
            Assert.Null(Touchscreen.Tap("expPage"));
            Player.Await(() => GameObject.Find("itemPage") != null);
            Assert.Null(Touchscreen.Tap("itemPage"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.MainQuestSelection), 30), Touchscreen.Screen());
            PlayerPrefs.DeleteKey("EVENT_FIRST_SHOW_1_1");
            Assert.Null(Touchscreen.Tap("Button 1"));
            Player.Await(() => Player.On(UIScene.Id.Scenario) && Player.Shows("NovelDialogue: Every win scores points in the Point Rush."));
            Assert.Null(Touchscreen.Tap());
            Player.Await(() => Player.On(UIScene.Id.PointEventTop) && Player.Shows("view/reachPoint: 150") && Player.Shows("view/ranking: 3"));
            Assert.Null(Touchscreen.Tap("PointReward"));
            Player.Await(() => Player.On(UIScene.Id.PointEventReachReward) && Player.Shows("itemTemplate#3/needPoint: 1000"));
            Assert.Contains("PointEventReachReward/reachPoint: 150", Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("Back"));
            Player.Await(() => Player.On(UIScene.Id.PointEventTop));
            Assert.Null(Touchscreen.Tap("Ranking"));
            Player.Await(() => Player.On(UIScene.Id.PointEventRankingReward) && Player.Shows("eventRanking: 3"));
            Assert.Contains("itemTemplate#2/rankNumLower: 3", Touchscreen.Screen());

            // After the close the top plays the ending scenario, once.
            Start.Boot.Server.State.Day = 30000;
            Assert.Null(Touchscreen.Tap("Back"));
            Player.Await(() => Player.On(UIScene.Id.Scenario) && Player.Shows("NovelDialogue: The Point Rush is over. Well fought."));
            Assert.Null(Touchscreen.Tap());
            Player.Await(() => Player.On(UIScene.Id.PointEventTop));
            Assert.EndsWith("/event/html/point_001_c.html", WebPage());
            Assert.Null(Touchscreen.Tap("Ranking"));
            Player.Await(() => Player.On(UIScene.Id.PointEventRankingReward));
            Assert.Null(Touchscreen.Tap("Back"));
            Player.Await(() => Player.On(UIScene.Id.PointEventTop));
            Assert.False(Frames.Until(() => Player.On(UIScene.Id.Scenario), 3));
        }
    }
}
