// The card sale, run as its users run it from the party hub: the recommended picks, a card added, deck and locked cards
// refused, the confirmation and the sale on the server; then the rules of its totals at the money's cap.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class CardSellTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        // The sale screen from home; a user card's place in its grid.
        private static Func<int, string> OpenSale()
        {
            Assert.Null(Touchscreen.Tap("Button 2"));
            Player.Await(() => Player.On(UIScene.Id.PartyFormation));
            Assert.Null(Touchscreen.Tap("PartySell"));
            Player.Await(() => Player.On(UIScene.Id.PartySell) && Player.Shows("cardNum: 10 -> 10"));
            var sell = UnityEngine.Object.FindObjectOfType<PartySellController>();
            return id => "GridCard#" + (Array.FindIndex(sell.GridModel.pool, c => c.UserCardId == id) + 1);
        }

        [Fact]
        public void RecommendedAndPickedCardsSellAfterTheConfirmationButDeckAndLockedCardsDoNot()
        {
            var user = Player.AtHome();
            Func<int, string> card = OpenSale();

            // The recommended picks: the common level 1 cards out of the decks and unlocked.
            Assert.Null(Touchscreen.Tap("Recommend"));
            Player.Await(() => Player.Shows("selectValue: 4/10") && Player.Shows("sellValue: 350"));
            Assert.Null(Touchscreen.Tap(card(4)));
            Assert.Null(Touchscreen.Tap(card(9)));
            Frames.Until(() => false, 1);
            Assert.True(Player.Shows("selectValue: 4/10"));
            Assert.Null(Touchscreen.Tap(card(10)));
            Player.Await(() => Player.Shows("selectValue: 5/10") && Player.Shows("sellValue: 1250") && Player.Shows("cardNum: 10 -> 5"));

            Assert.Null(Touchscreen.Tap("btnConfirm"));
            Player.Await(() => Player.On(UIScene.Id.PopupMessage) && Player.Shows("※R以上のカードが含まれています。"));
            Assert.Null(Touchscreen.Tap("OkBt"));
            Player.Await(() => Player.Shows("メタキューブを7個入手しました。") && Player.Shows("coins: 11250"));
            Assert.Equal(new[] { 1, 2, 3, 4, 9 }, user.Cards.Select(c => (int)c["user_cards_id"]).OrderBy(i => i).ToArray());
            Assert.Equal(11250, (int)user.Status["money"]);
            Assert.Null(Touchscreen.Tap("OkBt"));
            Player.Await(() => Player.On(UIScene.Id.PartySell) && Player.Shows("cardNum: 5 -> 5"));
        }

        [Fact]
        public void RecommendStopsAtTheMoneysCapAndTheConfirmationWarnsOfIt()
        {
            var user = Player.AtHome(u => u.Status["money"] = 999999800);
            OpenSale();
            Assert.Null(Touchscreen.Tap("Recommend"));
            Player.Await(() => Player.Shows("selectValue: 2/10"));
            Assert.Null(Touchscreen.Tap("btnConfirm"));
            Player.Await(() => Player.On(UIScene.Id.PopupMessage) && Player.Shows("所持上限を超えたリンクコインは"));
            Assert.Null(Touchscreen.Tap("OkBt"));
            Player.Await(() => Player.Shows("カードを売却しました。"));
            Assert.Equal(999999999, (int)user.Status["money"]);
        }
    }
}
