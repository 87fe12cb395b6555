// The card fusion's job, run as its users run it from home: a base card, the recommended materials, the fusion with
// its production screen and result, and the recommend refused when no material is left.
using System;
using System.Linq;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class CardFusionTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        [Fact]
        public void FusionWithTheRecommendedCardsRaisesTheBaseThenFindsNoMoreMaterials()
        {
            // The base at level 5, where the card level table once ended.
            var user = Player.AtHome(u => { u.Cards[0]["exp"] = 700; u.Cards[0]["level"] = 5; });
            Assert.Null(Touchscreen.Tap("Button 2"));
            Player.Await(() => Player.On(UIScene.Id.PartyFormation));
            Assert.Null(Touchscreen.Tap("Fusion"));
            Player.Await(() => Player.On(UIScene.Id.Fusion));
            Assert.Null(Touchscreen.Tap("mainCardView/userCard"));
            Player.Await(() => Player.On(UIScene.Id.FusionSelectBase));
            Assert.Null(Touchscreen.Tap("GridCard#1/Portrait"));
            Player.Await(() => Player.On(UIScene.Id.Fusion) && Player.Shows("mainCardView/currentLevel: 5"));

            // The free level 1 cards of the lowest rarity: four of them, their exp, cost and the level they bring.
            Assert.Null(Touchscreen.Tap("recommendButton"));
            Player.Await(() => Player.Shows("fusionView/grantExp: 400") && Player.Shows("fusionView/spendValue: 700") && Player.Shows("mainCardView/nextLevel: 6"));
            Assert.Null(Touchscreen.Tap("startFusion"));
            Player.Await(() => Player.Shows("10000LC ⇒ 9300LC"));
            Assert.Null(Touchscreen.Tap("okButton"));
            Player.Await(() => Player.On(UIScene.Id.FusionProduction) && Player.Shows("mainCardView(Clone)/nextLevel: 6"));
            Assert.Equal(6, (int)user.Cards.First(c => (int)c["user_cards_id"] == 1)["level"]);
            Assert.Equal(6, user.Cards.Count);
            Assert.Null(Touchscreen.Tap());
            Player.Await(() => Player.On(UIScene.Id.Fusion) && Player.Shows("mainCardView/currentLevel: 6"));

            Assert.Null(Touchscreen.Tap("recommendButton"));
            Player.Await(() => Player.On(UIScene.Id.PopupMessage) && Player.Shows("選択できる素材を所持していません。"));
        }
    }
}
