// The exchange market, run as a returning user runs it from the footer's shop (Market): an exchange's items, a
// quantity within the item's limit, the exchange and its finish screen's link to the present box, the item's button
// off once its limit is reached; then the quantity's caps.
using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests in the "EngineLoop" collection run one after another rather than in parallel, since
    /// they drive one shared game loop.
    /// </summary>
    [Collection("EngineLoop")]
    public class MarketTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so the booted game
        /// is stopped after every test, including a failed one.
        /// </summary>
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        [Fact]
        public void MedalsAreExchangedWithinTheItemsLimitIntoThePresentBox()
        {
            // The returned user holds the server-side items and presents that the later asserts
            // read.
            User user = Player.AtHome();
            Assert.Null(Touchscreen.Tap("Button 5"));
            Player.Await(() => Player.On(UIScene.Id.Shop));
            Assert.Null(Touchscreen.Tap("Panel - Shop/Market"));
            Player.Await(() => Player.On(UIScene.Id.Market));
            Assert.Null(Touchscreen.Tap("marketBannerOrigin/marketBannerObject#1/button"));
            // The item at origin#2 can be exchanged 3 more times, and the player holds 30 of the
            // item paid with.
            Player.Await(() => Player.On(UIScene.Id.MarketItem) && Player.Shows("origin#2/limitCountText: 3") && Player.Shows("exchangeItemText: 30"));
            Assert.Null(Touchscreen.Tap("origin#2/button"));
            Player.Await(() => Player.On(UIScene.Id.MarketSelectValue));
            // Type returns an error text instead of null when it cannot act; 4 is not offered
            // because only 3 exchanges are left.
            Assert.Equal("the dropdown at 'exchangeNumDropdown' has no option '4個'", Touchscreen.Type("exchangeNumDropdown", "4個"));
            Assert.Null(Touchscreen.Type("exchangeNumDropdown", "3個"));
            Assert.Null(Touchscreen.Tap("Panel - MarketSelectValue/OK"));
            // The confirmation shows the holding before and after: 30 to 15, so 3 exchanges cost
            // 15, or 5 each.
            Player.Await(() => Player.Shows("30個 ⇒ 15個"));
            Assert.Null(Touchscreen.Tap("spendConfirmPanel/okButton"));
            Player.Await(() => Player.On(UIScene.Id.MarketExchangeFinish));
            Assert.Equal(15, (int)user.Items.First(i => (int)i["item_type_masters_id"] == 10)["possession_number"]);
            // The exchanged item is sent to the present box rather than added to the items: 3 of
            // type 8, id 1.
            Assert.Contains(user.Presents, p => (int)p["item_type_masters_id"] == 8 && (int)p["masters_id"] == 1 && (int)p["quantity"] == 3);
            Assert.Null(Touchscreen.Tap("Panel - MarketExchangeFinish/PresentBox"));
            Player.Await(() => Player.On(UIScene.Id.PresentBox));
            Assert.Null(Touchscreen.Tap("Button 5"));
            Player.Await(() => Player.On(UIScene.Id.Shop));
            // The condition never holds, so this only lets the loop run for one second before the
            // next tap.
            Frames.Until(() => false, 1);
            Assert.Null(Touchscreen.Tap("Panel - Shop/Market"));
            Player.Await(() => Player.On(UIScene.Id.Market));
            Assert.Null(Touchscreen.Tap("marketBannerOrigin/marketBannerObject#1/button"));
            // The limit is used up (0 left) and the 15 remaining medals are shown.
            Player.Await(() => Player.Shows("origin#2/limitCountText: 0") && Player.Shows("exchangeItemText: 15"));
            // The tap's result is not asserted; what counts is that the selection screen does not
            // open.
            Touchscreen.Tap("origin#2/button");
            // Until returns false when its time runs out, so the selection screen must stay closed
            // for a whole second.
            Assert.False(Frames.Until(() => Player.On(UIScene.Id.MarketSelectValue), 1));
        }

        // The quantities offered: what the player can pay for, within what is left of the item's limit, at most 10.
        [Fact]
        public void QuantitiesStopAtTheAffordableTheLimitLeftAndTen()
        {
            // The view is built by hand, outside any scene; only its dropdown's list is checked.
            var view = new GameObject("view").AddComponent<MarketSelectValueView>();
            // Every text field of the view shares this one Text, since none of their contents are
            // asserted.
            view.name = view.gameObject.AddComponent<Text>();
            view.description = view.spendValue = view.name;
            view.exchangeNumDropdown = new GameObject("drop").AddComponent<Dropdown>();
            // Each case is money, limit_count, exchanges already made, and the expected count of
            // quantities. At a price of 300: 10000 buys 33 and 50 are left, so the cap is 10. 2000
            // buys 6 (1800). 10000 with limit 5 and 3 used leaves 2.
            foreach (var c in new[] { Tuple.Create(10000, 50, 0, 10), Tuple.Create(2000, 25, 0, 6), Tuple.Create(10000, 5, 3, 2) })
            {
                UserStatusManager.Instance.UserStatusModel.Money = c.Item1;
                var banner = new MarketBannerModel(new Dictionary<string, object> { { "exchange_group_masters_id", 2L }, { "name", "coins" }, { "item_type_masters_id", 1L },
                    { "masters_id", 0L }, { "open_datetime", "" }, { "close_datetime", "" }, { "exchange_item_display_masters", new List<object> { new Dictionary<string, object> {
                    { "id", 4L }, { "name", "x" }, { "item_type_masters_id", 7L }, { "masters_id", 1L }, { "quantity", 1L }, { "spend_value", 300L },
                    { "limit_count", (long)c.Item2 }, { "description_text", "" } } } } });
                // The exchanges already made are recorded under display id 4, the same id as the
                // banner's only item.
                var market = new MarketModel { userExchangeInfoList = new List<MarketModel.UserExchangeInfo> { new MarketModel.UserExchangeInfo { exchangeItemDisplayMastersId = 4, changeCount = c.Item3 } } };
                view.Display(new MarketSelectValueModel(market, banner, banner.exchangeItemDisplayMasterList[0], new List<MarketModel.UserItemData>()));
                // The offered quantities run from 1 up to the smallest cap, with no gaps.
                Assert.Equal(Enumerable.Range(1, c.Item4), view.exchangeNumList);
            }
        }
    }
}
