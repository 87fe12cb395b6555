// The shop's stones, run as a returning user runs them from the footer's shop (ShopBuyItem): the menu's notice, the
// stone list, a purchase through the age entry (a birth date in the future refused), the confirmation and the parent's
// consent, failing at the billing stand-in, which answers unpaid; then paid (set by this test alone), the stones given by
// shop/purchase.php; and the monthly limits by age.
using System;
using GameServer;
using UnityEngine.Purchasing.StandIn;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class ShopTests : IDisposable
    {
        public void Dispose()
        {
            BillingStandIn.Paid = false;
            Start.Boot.Stop();
        }

        private static void ToStoneList()
        {
            Assert.Null(Touchscreen.Tap("Button 5"));
            Player.Await(() => Player.On(UIScene.Id.Shop));
            Frames.Until(() => false, 1);
            Assert.Null(Touchscreen.Tap("Panel - Shop/ShopBuyItem"));
            Player.Await(() => Player.On(UIScene.Id.ShopBuyItem) && Player.Shows("ShopBuyItemView#2/title: Stone x50"));
        }

        // Stone x50 bought by a 14-year-old: the confirmation, then the parent's consent, whose OK goes to the store.
        private static void BuyWithConsent()
        {
            Assert.Null(Touchscreen.Tap("ShopBuyItemView#2"));
            Player.Await(() => Player.Shows("ShopBuyConfScene/itemName: Stone x50"));
            Assert.Null(Touchscreen.Tap("ShopBuyConfScene/OK"));
            Frames.Until(() => false, 1);
            Assert.Null(Touchscreen.Tap("PopupParentConsentConfScene/OK"));
        }

        [Fact]
        public void StonesAreBoughtThroughTheAgeEntryAndConsentOnlyWhenPaid()
        {
            User user = Player.AtHome();
            Assert.Null(Touchscreen.Tap("Button 5"));
            Player.Await(() => Player.On(UIScene.Id.Shop));
            Assert.Null(Touchscreen.Tap("Panel - Shop/Disclaimer2"));
            Player.Await(() => Player.On(UIScene.Id.PopupMessageClose));
            Assert.Null(Touchscreen.Tap("Panel - PopupMessageClose/view/buttonsContainer/CloseBt"));
            Player.Await(() => Player.On(UIScene.Id.Shop));
            Frames.Until(() => false, 1);
            Assert.Null(Touchscreen.Tap("Panel - Shop/ShopBuyItem"));
            Player.Await(() => Player.On(UIScene.Id.ShopBuyItem) && Player.Shows("ShopBuyItemView#2/title: Stone x50"));
            Assert.True(Player.Shows("ShopBuyItemView#1/price: ¥120") && Player.Shows("ShopBuyItemView#2/price: ¥610"), Touchscreen.Screen());

            Assert.Null(Touchscreen.Tap("ShopBuyItemView#2"));
            int year = AW_GameTimeManager.GameTimeManager.Instance.Now.Year;
            foreach (int birth in new[] { year + 1, year - 14 })
            {
                Assert.Null(Touchscreen.Type("PopupAgeConfScene/year", birth.ToString()));
                Assert.Null(Touchscreen.Type("PopupAgeConfScene/month", "1"));
                Assert.Null(Touchscreen.Type("PopupAgeConfScene/day", "1"));
                Assert.Null(Touchscreen.Tap("PopupAgeConfScene/OK"));
                Player.Await(() => birth > year ? Player.Shows("生年月日の登録が出来ませんでした") : Player.Shows("PopupAgeConfResultScene/year: " + birth));
                Assert.Null(Touchscreen.Tap(birth > year ? "PopupScene/view/buttonsContainer/OkBt" : "PopupAgeConfResultScene/OK"));
                Frames.Until(() => false, 1);
            }
            Player.Await(() => Player.Shows("ShopBuyConfScene/itemName: Stone x50"));
            Assert.Null(Touchscreen.Tap("ShopBuyConfScene/Cancel"));
            BuyWithConsent();
            Player.Await(() => !Player.Shows("ShopBuyConfScene") && Player.On(UIScene.Id.ShopBuyItem));
            Assert.Equal(0, (int)user.Stone["possession_value"]);

            BillingStandIn.Paid = true;
            BuyWithConsent();
            Player.Await(() => Player.Shows("[Stone x50]の購入が完了しました"));
            Assert.Equal(50, (int)user.Stone["possession_value"]);
            Assert.Equal(55, (int)user.Stone["possession_value_free"]);
            Assert.Equal(610, Api.MonthlyPurchase(Start.Boot.Server.State, user));
        }

        // The month's spend with the price (Stone x10's 120) may not reach 5000 under 16 or 20000 from 16 to 19; from 20
        // there is no limit and no parent's consent (the store, unpaid, is asked at once).
        [Fact]
        public void TheMonthsSpendIsLimitedByAge()
        {
            User user = Player.AtHome();
            int year = AW_GameTimeManager.GameTimeManager.Instance.Now.Year;
            string month = Start.Boot.Server.State.Now.ToString("yyyy-MM");
            foreach (var c in new[] { Tuple.Create(15, 4879, true), Tuple.Create(15, 4880, false), Tuple.Create(16, 19879, true), Tuple.Create(19, 19880, false),
                Tuple.Create(20, 100000, true) })
            {
                UserLoginManager.Instance.BirthYear = (year - c.Item1).ToString();
                UserLoginManager.Instance.BirthMonth = UserLoginManager.Instance.BirthDay = "1";
                UserLoginManager.Instance.BirthFix = "1";
                user.Purchased[month] = c.Item2;
                ToStoneList();
                Assert.Null(Touchscreen.Tap("ShopBuyItemView#1"));
                Player.Await(() => Player.Shows(c.Item3 ? "ShopBuyConfScene/itemName: Stone x10" : "今月の上限"));
                Assert.Null(Touchscreen.Tap(c.Item3 ? "ShopBuyConfScene/OK" : "PopupScene/view/buttonsContainer/OkBt"));
                Frames.Until(() => false, 1);
                Assert.Equal(c.Item3 && c.Item1 < 20, Touchscreen.Tap("PopupParentConsentConfScene/Cancel") == null);
            }
        }
    }
}
