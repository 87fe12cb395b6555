// The card upgrade (awakening), run as its users run it from the party hub: a base picked, its recipe with the
// awakening items held and needed and the cost, the awakening run through its production; another base refused
// while its items and the money are short.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class CardUpgradeTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        private static Text Label(string path)
        {
            return GameObject.Find("Panel - CardUpgrade/" + path).GetComponent<Text>();
        }

        [Fact]
        public void ABaseAwakensThroughItsProductionAndAnotherIsRefusedWhileItemsAndMoneyAreShort()
        {
            var user = Player.AtHome(u => u.Status["money"] = 5000);
            Func<int, int> held = id => (int)user.Items.First(i => (int)i["item_type_masters_id"] == 8 && (int)i["masters_id"] == id)["possession_number"];
            Assert.Null(Touchscreen.Tap("Button 2"));
            Player.Await(() => Player.On(UIScene.Id.PartyFormation));
            Assert.Null(Touchscreen.Tap("CardUpgrade"));
            Player.Await(() => Player.On(UIScene.Id.CardUpgrade) && Player.Shows("cost: ???"));

            // The level 5 mage: a prism and two crystals, 4000 coins.
            Assert.Null(Touchscreen.Tap("BaseCard"));
            Player.Await(() => Player.On(UIScene.Id.CardUpgradeSelectBase) && Player.Shows("GridCard#2"));
            Assert.Null(Touchscreen.Tap("GridCard#1"));
            Player.Await(() => Player.On(UIScene.Id.CardUpgrade) && Player.Shows("cost: 4000") && Player.Shows("materialTextsList 1/Need: 2"));
            Assert.True(Player.Shows("materialTextsList 0/Possesion: 1") && Player.Shows("materialTextsList 1/Possesion: 5"));
            Assert.Null(Touchscreen.Tap("startUpgradeButton"));
            Player.Await(() => Player.Shows("spendConfirmPanel/spend: 所持リンクコイン\\n5000LC ⇒ 1000LC"));
            Assert.Null(Touchscreen.Tap("okButton"));
            Player.Await(() => Player.On(UIScene.Id.CardUpgradeProduction));
            for (int i = 0; i < 10 && !Frames.Until(() => Player.On(UIScene.Id.CardUpgrade), 2); i++)
            {
                Touchscreen.Tap();
            }
            Player.Await(() => Player.On(UIScene.Id.CardUpgrade) && Player.Shows("coins: 1000"));
            Assert.Equal(7, (int)user.Cards.First(c => (int)c["user_cards_id"] == 4)["card_masters_id"]);
            Assert.Equal(new[] { 3, 0 }, new[] { held(1), held(2) });

            // The medic needs four crystals and 4000 coins: both short, the awakening is not offered.
            Assert.Null(Touchscreen.Tap("BaseCard"));
            Player.Await(() => Player.On(UIScene.Id.CardUpgradeSelectBase) && !Player.Shows("GridCard#2"));
            Assert.Null(Touchscreen.Tap("GridCard"));
            Player.Await(() => Player.On(UIScene.Id.CardUpgrade) && Player.Shows("materialTextsList 0/Need: 4") && Player.Shows("materialTextsList 0/Possesion: 3"));
            Assert.Equal(Color.red, Label("materialTextsList 0/Possesion").color);
            Assert.Equal(Color.red, Label("cost").color);
            Assert.Null(Touchscreen.Tap("startUpgradeButton"));
            Frames.Until(() => false, 1);
            Assert.False(Player.Shows("spendConfirmPanel/spend"));
            Assert.Equal(14, (int)user.Cards.First(c => (int)c["user_cards_id"] == 10)["card_masters_id"]);
        }
    }
}
