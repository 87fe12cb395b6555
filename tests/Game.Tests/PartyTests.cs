// The party's jobs, run as their users run them from home: the party hub's deck formation (decks 1 to 5, the main
// deck, a deck's name, the recommended deck) and a deck slot's customization.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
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

        private static JToken Deck(GameServer.User user, int deckNo)
        {
            return user.Decks.First(d => (int)d["deck_no"] == deckNo);
        }

        [Fact]
        public void DeckFormationSwitchesNamesRecommendsAndSetsTheMainDeck()
        {
            var user = Player.AtHome();
            Assert.Null(Touchscreen.Tap("Button 2"));
            Player.Await(() => Player.On(UIScene.Id.PartyFormation));
            Assert.Null(Touchscreen.Tap("PartyFormationMain"));
            Player.Await(() => Player.On(UIScene.Id.PartyFormationMain) && Player.Shows("DeckName: Party 1"));
            Assert.True(Player.Shows("CardStats#1/lv: 1"));

            // Deck 3 is empty: it cannot be the main deck.
            Assert.Null(Touchscreen.Tap("Next"));
            Assert.Null(Touchscreen.Tap("Next"));
            Player.Await(() => Player.Shows("deckNo: 3") && Player.Shows("CardStats#1/lv: ???"));
            Assert.Null(Touchscreen.Tap("SetDeckButton"));
            Player.Await(() => Player.On(UIScene.Id.PopupMessage) && Player.Shows("MAIN1 キャラクターを設定して下さい"));
            Assert.Null(Touchscreen.Tap("CloseBt"));
            Player.Await(() => Player.On(UIScene.Id.PartyFormationMain));
            Assert.Equal(1, (int)user.Status["select_deck_no"]);

            // An empty name is refused; a name is kept.
            Assert.Null(Touchscreen.Tap("DeckChengeButton"));
            Assert.Null(Touchscreen.Type("changeDeckNameInputField", " "));
            Assert.Null(Touchscreen.Tap("changeDeckNameChangeButton"));
            Player.Await(() => Player.On(UIScene.Id.PopupMessage) && Player.Shows("デッキ名を入力してください"));
            Assert.Null(Touchscreen.Tap("OkBt"));
            Assert.Null(Touchscreen.Tap("DeckChengeButton"));
            Assert.Null(Touchscreen.Type("changeDeckNameInputField", "Raiders"));
            Assert.Null(Touchscreen.Tap("changeDeckNameChangeButton"));
            Player.Await(() => Player.Shows("DeckName: Raiders") && (string)Deck(user, 3)["name"] == "Raiders");

            // The recommended deck by attack (defence chosen first: a row has one choice): the rare mage leads it, each slot saved.
            Assert.Null(Touchscreen.Tap("Recommend"));
            Player.Await(() => Player.On(UIScene.Id.PartyFormationRecommended));
            Assert.Null(Touchscreen.Tap("statusDefence"));
            Assert.Null(Touchscreen.Tap("statusAttack"));
            Assert.Null(Touchscreen.Tap("OK"));
            Player.Await(() => Player.On(UIScene.Id.PartyFormationMain) && Deck(user, 3)["cards"].Count(c => (int)c["slot_index"] == 0) == 3);
            Assert.Equal(4, (int)Deck(user, 3)["cards"].First(c => (int)c["slot_number"] == 1 && (int)c["slot_index"] == 0)["user_cards_id"]);
            Assert.True(Player.Shows("CardStats#1/lv: 5"));
            // Again by the attack attribute: its one card leaves the slot that held it for the first.
            Assert.Null(Touchscreen.Tap("Recommend"));
            Player.Await(() => Player.On(UIScene.Id.PartyFormationRecommended));
            Assert.Null(Touchscreen.Tap("attributeAttack"));
            Assert.Null(Touchscreen.Tap("OK"));
            Player.Await(() => Player.On(UIScene.Id.PartyFormationMain) && Deck(user, 3)["cards"].Count() == 1);
            Assert.Equal(2, (int)Deck(user, 3)["cards"][0]["user_cards_id"]);
            Assert.True(Player.Shows("CardStats#1/lv: 1") && Player.Shows("CardStats#2/lv: ???"));

            // Now it can be the main deck.
            Assert.Null(Touchscreen.Tap("SetDeckButton"));
            var setMain = GameObject.Find("Panel - PartyFormationMain/SetDeckButton").GetComponent<Button>();
            Player.Await(() => !setMain.interactable);
            Assert.Equal(3, (int)user.Status["select_deck_no"]);
            Assert.Null(Touchscreen.Tap("Previous"));
            Player.Await(() => Player.Shows("DeckName: Party 2"));
        }

        [Fact]
        public void ASlotTakesSubCardsAndAnArmamentAfterTheUnsavedChangePrompt()
        {
            var user = Player.AtHome();
            Assert.Null(Touchscreen.Tap("Button 2"));
            Player.Await(() => Player.On(UIScene.Id.PartyFormation));
            Assert.Null(Touchscreen.Tap("PartyFormationMain"));
            Player.Await(() => Player.On(UIScene.Id.PartyFormationMain) && Player.Shows("DeckName: Party 1"));

            // Slot 1: the vanguard leads, the mage is its first sub card; a second sub card is picked.
            Assert.Null(Touchscreen.Tap("DeckCardView#1/Portrait"));
            Player.Await(() => Player.On(UIScene.Id.CharacterCustomize) && Player.Shows("Info/skillName: Charge Slash"));
            Assert.Null(Touchscreen.Tap("Subs"));
            Player.Await(() => Player.On(UIScene.Id.MultipleSubSelection) && Player.Shows("SelectionCounter/counter: 1"));
            Assert.Null(Touchscreen.Tap("UserCardGridCard#1/Trigger"));
            Player.Await(() => Player.Shows("SelectionCounter/counter: 2"));
            Assert.Null(Touchscreen.Tap("OK"));
            Player.Await(() => Player.On(UIScene.Id.CharacterCustomize));

            // Leaving unsaved asks first; staying, the slot is saved.
            Assert.Null(Touchscreen.Tap("Back"));
            Player.Await(() => Player.On(UIScene.Id.PopupMessageQuestion) && Player.Shows("デッキが保存されていません。"));
            Assert.Null(Touchscreen.Tap("CancelBt"));
            Player.Await(() => Player.On(UIScene.Id.CharacterCustomize));
            Assert.Equal(2, Deck(user, 1)["cards"].Count(c => (int)c["slot_number"] == 1));
            Assert.Null(Touchscreen.Tap("Commit"));
            Player.Await(() => Player.On(UIScene.Id.PartyFormationMain));
            Assert.Equal(3, Deck(user, 1)["cards"].Count(c => (int)c["slot_number"] == 1));

            // Slot 2 takes an armament.
            Assert.Null(Touchscreen.Tap("DeckCardView#2/button"));
            Player.Await(() => Player.On(UIScene.Id.AddArmorSelect));
            Assert.Null(Touchscreen.Tap("AddArmorGridCard#1/Trigger"));
            Player.Await(() => Player.On(UIScene.Id.PartyFormationMain) && Deck(user, 1)["armaments"].Any(a => (int)a["slot_number"] == 2));
        }
    }
}
