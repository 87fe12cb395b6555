// The party's jobs, run as their users run them from home: the party hub's deck formation (decks 1 to 5, the main
// deck, a deck's name, the recommended deck) and a deck slot's customization.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class PartyTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        private static void Await(Func<bool> condition, [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            Assert.True(Frames.Until(condition), line + Touchscreen.Screen());
        }

        private static JToken Deck(GameServer.User user, int deckNo)
        {
            return user.Decks.First(d => (int)d["deck_no"] == deckNo);
        }

        [Fact]
        public void DeckFormationSwitchesNamesRecommendsAndSetsTheMainDeck()
        {
            var user = Player.AtHome();
            Assert.Null(Touchscreen.Tap("Button 2"));
            Await(() => Player.On(UIScene.Id.PartyFormation));
            Assert.Null(Touchscreen.Tap("PartyFormationMain"));
            Await(() => Player.On(UIScene.Id.PartyFormationMain) && Player.Shows("DeckName: Party 1"));
            Assert.True(Player.Shows("CardStats#1/lv: 1"));

            // Deck 3 is empty: it cannot be the main deck.
            Assert.Null(Touchscreen.Tap("Next"));
            Assert.Null(Touchscreen.Tap("Next"));
            Await(() => Player.Shows("deckNo: 3") && Player.Shows("CardStats#1/lv: ???"));
            Assert.Null(Touchscreen.Tap("SetDeckButton"));
            Await(() => Player.On(UIScene.Id.PopupMessage) && Player.Shows("MAIN1 キャラクターを設定して下さい"));
            Assert.Null(Touchscreen.Tap("CloseBt"));
            Await(() => Player.On(UIScene.Id.PartyFormationMain));
            Assert.Equal(1, (int)user.Status["select_deck_no"]);

            // An empty name is refused; a name is kept.
            Assert.Null(Touchscreen.Tap("DeckChengeButton"));
            Assert.Null(Touchscreen.Type("changeDeckNameInputField", " "));
            Assert.Null(Touchscreen.Tap("changeDeckNameChangeButton"));
            Await(() => Player.On(UIScene.Id.PopupMessage) && Player.Shows("デッキ名を入力してください"));
            Assert.Null(Touchscreen.Tap("OkBt"));
            Assert.Null(Touchscreen.Tap("DeckChengeButton"));
            Assert.Null(Touchscreen.Type("changeDeckNameInputField", "Raiders"));
            Assert.Null(Touchscreen.Tap("changeDeckNameChangeButton"));
            Await(() => Player.Shows("DeckName: Raiders") && (string)Deck(user, 3)["name"] == "Raiders");

            // The recommended deck by attack: the rare mage leads it, each slot saved.
            Assert.Null(Touchscreen.Tap("Recommend"));
            Await(() => Player.On(UIScene.Id.PartyFormationRecommended));
            Assert.Null(Touchscreen.Tap("statusAttack"));
            Assert.Null(Touchscreen.Tap("OK"));
            Await(() => Player.On(UIScene.Id.PartyFormationMain) && Deck(user, 3)["cards"].Count(c => (int)c["slot_index"] == 0) == 3);
            Assert.Equal(4, (int)Deck(user, 3)["cards"].First(c => (int)c["slot_number"] == 1 && (int)c["slot_index"] == 0)["user_cards_id"]);
            Assert.True(Player.Shows("CardStats#1/lv: 5"));

            // Now it can be the main deck.
            Assert.Null(Touchscreen.Tap("SetDeckButton"));
            var setMain = UnityEngine.GameObject.Find("Panel - PartyFormationMain/SetDeckButton").GetComponent<UnityEngine.UI.Button>();
            Await(() => !setMain.interactable);
            Assert.Equal(3, (int)user.Status["select_deck_no"]);
            Assert.Null(Touchscreen.Tap("Previous"));
            Await(() => Player.Shows("DeckName: Party 2"));
        }
    }
}
