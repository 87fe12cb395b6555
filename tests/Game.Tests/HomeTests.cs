// Home, run as its users run it: the home screen from the server's data (party, ticker, counters, event buttons,
// banners), a banner's tap, the news list and a page; the top and navigation bars with the stamina countdowns,
// the footer and the menu.
using System;
using System.Linq;
using AW_DataClasses;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class HomeTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        private static GameObject Home
        {
            get { return GameObject.Find("_GAMEUI/Canvas/UISceneManager/Panel - Main"); }
        }

        [Fact]
        public void HomeShowsTheServersDataAndABannerLeadsToTheNewsAndItsPages()
        {
            var user = Player.AtHome();
            // The leader and the subs of the main deck, the open news in the ticker, the present counter (six welcome gifts
            // and the day's login bonus).
            var deck = user.Decks.First(d => (int)d["deck_no"] == (int)user.Status["select_deck_no"]);
            var main = deck["cards"].Where(c => (int?)c["slot_index"] == null || (int)c["slot_index"] == 0)
                .Select(c => (int)user.Cards.First(u => (int)u["user_cards_id"] == (int)c["user_cards_id"])["card_masters_id"]);
            var icons = Home.GetComponent<MainPanelController>().Icons;
            Assert.Equal(main.OrderBy(i => i).ToArray(), icons.Select(i => i.SetCardId).OrderBy(i => i).ToArray());
            Assert.True(Frames.Until(() => Player.Shows("circular_text: A raid boss has appeared")));
            Assert.DoesNotContain("An ended notice", Touchscreen.Screen());
            Assert.Contains("Panel - Main/giftCounter: 7", Touchscreen.Screen());
            // The raid, point, first drop and legion events are announced, the second drop event's announcement is over.
            Assert.Equal(new[] { 1, 2, 3, 4 }, Home.transform.Find("eventButtonParent").GetComponentsInChildren<EventButtonController>()
                .Select(b => (int)typeof(EventButtonController).GetField("eventTypeMastersId_", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(b))
                .OrderBy(t => t).ToArray());
            // The banners for everyone; the one for level 10 and up is left out.
            Assert.NotNull(GameObject.Find("banner/BannerId 1"));
            Assert.Null(GameObject.Find("banner/BannerId 3"));
            Assert.Null(Touchscreen.Tap("BannerId 1"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.News) && Player.Shows("info 2/label: Raid event rules")));
            Assert.Contains("info 1/label: Server stand-in notes", Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("info 2"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.NewsDetails)));
            Assert.EndsWith("/static/info/news2.html", UnityEngine.Object.FindObjectsOfType<UniWebView>().Last().LoadedUrls.Last());
            Assert.Null(Touchscreen.Tap("BackBtn"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.News)));
            Assert.Null(Touchscreen.Tap("Close"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Main)));
            Assert.Null(Touchscreen.Tap("BannerId 2"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Profile)));
        }

        [Fact]
        public void TheBarsShowTheStatusWithItsCountdownsAndTheFooterAndMenuLeadToTheirScreensAndBack()
        {
            var user = Player.AtHome();
            string screen = Touchscreen.Screen();
            int stones = (int)user.Stone["possession_value"] + (int)user.Stone["possession_value_free"];
            foreach (string shown in new[] { "playerName: Player", "coins: " + user.Status["money"], "premiumCoins: " + stones, "playerLevel: 1", "toNextLevel: 50",
                                             "aeCurrent: " + user.Status["max_stamina"], "healthText: あと 0:00" })
            {
                Assert.Contains("Top bar/" + shown, screen);
            }
            // Spent stamina and gacha points: the home screen fetched again shows them, counting down to full.
            user.Status["now_stamina"] = 12;
            user.Status["now_battle_stamina"] = 2;
            user.Status["gacha_point"] = 250;
            Assert.Null(Touchscreen.Tap("Button 1"));
            Assert.True(Frames.Until(() => Player.Shows("Top bar/aeCurrent: 12")));
            Assert.True(Frames.Until(() => Player.Shows("healthText: あと 39:5")));
            Assert.Contains("staminaText: あと 29:5", Touchscreen.Screen());
            Assert.Contains("gachaBadgeNum: 2", Touchscreen.Screen());
            Assert.True(GameObject.Find("Navigation bar/friendReceiveBadge").activeSelf);
            Assert.True(Frames.Until(() => Player.Shows("healthText: あと 39:4")));

            foreach (var footer in new[] { Tuple.Create("Button 2", UIScene.Id.PartyFormation), Tuple.Create("Button 3", UIScene.Id.AddArmor) })
            {
                Assert.Null(Touchscreen.Tap(footer.Item1));
                Assert.True(Frames.Until(() => Player.On(footer.Item2)), footer.Item1);
                Assert.Null(Touchscreen.Tap("Button 1"));
                Assert.True(Frames.Until(() => Player.On(UIScene.Id.Main)), footer.Item1);
            }
            foreach (var entry in new[] { UIScene.Id.Profile, UIScene.Id.Settings, UIScene.Id.TakeoverSetting, UIScene.Id.News })
            {
                Assert.Null(Touchscreen.Tap("Menu"));
                Assert.True(Frames.Until(() => Player.On(UIScene.Id.Menu)));
                Assert.Null(Touchscreen.Tap("Panel - Menu/" + entry));
                Assert.True(Frames.Until(() => Player.On(entry)), entry.ToString());
                Assert.Null(Touchscreen.Tap("Button 1"));
                Assert.True(Frames.Until(() => Player.On(UIScene.Id.Main)), entry.ToString());
            }
        }

        [Fact]
        public void StaminaComesBackAPointEveryFiveMinutesAndBattleStaminaEveryTenUpToTheirMaximums()
        {
            var time = AW_GameTimeManager.GameTimeManager.Instance;
            time.SaverTime = 1700000000;
            var status = UserStatusManager.Instance.UserStatusModel;
            status.MaxStamina = 20;
            status.MaxBattleStamina = 10;
            status.NowStamina = 10;
            status.NowBattleStamina = 3;
            status.PreviousRecoveryTime = time.UnixToDateString(1700000000 - 700);
            status.previous_recovery_time_battle_stamina = time.UnixToDateString(1700000000 - 1300);
            UserStatusManager.Instance.recoverCalculation();
            Assert.Equal(new[] { 12, 2300, 5, 2900 }, new[] { status.IngameNowStamina, status.RestStaminaTime, status.IngameNowBattleStamina, status.RestBattleStaminaTime });
            // Enough time to fill up stops at the maximum; a stored value above it stays as it is.
            status.PreviousRecoveryTime = time.UnixToDateString(1700000000 - 3000 - 299);
            status.NowBattleStamina = 12;
            UserStatusManager.Instance.recoverCalculation();
            Assert.Equal(new[] { 20, 0, 12, 0 }, new[] { status.IngameNowStamina, status.RestStaminaTime, status.IngameNowBattleStamina, status.RestBattleStaminaTime });
        }
    }
}
