// The card limit break, run as its users run it from the party hub: a base of a group with a duplicate and a
// limit-break card, a card of no such group refused as the base, the duplicate spent through the production, the base
// kept for its next break, which is not offered while the money is short.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class CardLimitBreakTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        /// <summary>From home to the limit break's base picker.</summary>
        internal static void OpenBasePicker()
        {
            Assert.Null(Touchscreen.Tap("Button 2"));
            Player.Await(() => Player.On(UIScene.Id.PartyFormation));
            Assert.Null(Touchscreen.Tap("PushLimits"));
            Player.Await(() => Player.On(UIScene.Id.PushLimits));
            Assert.Null(Touchscreen.Tap("BaseCard"));
            Player.Await(() => Player.On(UIScene.Id.PushLimitsSelectCard));
        }

        [Fact]
        public void ABaseBreaksItsLimitThroughTheProductionAndItsNextBreakWaitsForTheMoney()
        {
            var user = Player.AtHome(u => u.Status["money"] = 4500);
            OpenBasePicker();

            // The level 5 mage has no duplicate and no limit-break card of its colour: greyed, a tap leaves the picker up.
            Assert.Null(Touchscreen.Tap("GridCard#4"));
            Frames.Until(() => false, 1);
            Assert.True(Player.On(UIScene.Id.PushLimitsSelectCard));
            Assert.Null(Touchscreen.Tap("GridCard#1"));
            Player.Await(() => Player.On(UIScene.Id.PushLimits) && Player.Shows("CardName: 【Vanguard】Rookie"));
            Assert.Null(Touchscreen.Tap("MaterialCards 0"));
            Player.Await(() => Player.On(UIScene.Id.PushLimitsSelectMaterial) && Player.Shows("GridCard#2"));
            Assert.Null(Touchscreen.Tap("GridCard#1"));
            Player.Await(() => Player.On(UIScene.Id.PushLimits) && Player.Shows("LvlMaxAfter: 15") && Player.Shows("RequiredMoney: 1000"));
            Assert.Null(Touchscreen.Tap("pushLimitsEnabledButton"));
            Player.Await(() => Player.Shows("4500LC ⇒ 3500LC"));
            Assert.Null(Touchscreen.Tap("okButton"));
            Player.Await(() => Player.On(UIScene.Id.PushLimitsProduction) && Player.Shows("pushLimitCardParam(Clone)/LvlMaxAfter: 15"));
            Assert.Equal(1, (int)user.Cards.First(c => (int)c["user_cards_id"] == 1)["overlap_count"]);
            Assert.Equal(9, user.Cards.Count);
            for (int i = 0; i < 10 && !Frames.Until(() => Player.On(UIScene.Id.PushLimits), 2); i++)
            {
                Touchscreen.Tap();
            }

            // The limit-break card is left for the kept base; its second break costs 5000.
            Player.Await(() => Player.On(UIScene.Id.PushLimits) && Player.Shows("LvlMaxBefore: 15"));
            Assert.Null(Touchscreen.Tap("MaterialCards 0"));
            Player.Await(() => Player.On(UIScene.Id.PushLimitsSelectMaterial));
            Assert.Null(Touchscreen.Tap("GridCard"));
            Player.Await(() => Player.On(UIScene.Id.PushLimits) && Player.Shows("RequiredMoney: 5000"));
            Assert.Equal(Color.red, GameObject.Find("Panel - PushLimits/RequiredMoney").GetComponent<Text>().color);
            Assert.False(GameObject.Find("Panel - PushLimits/pushLimitsEnabledButton").GetComponent<Button>().interactable);
        }
    }
}
