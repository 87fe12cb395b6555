// The card screens' jobs, run as their users run them from home: the card list with its sort popup and a card's
// details (the player's own, another player's, a master card's) with its lock.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class CardTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        private static bool Active(string path)
        {
            GameObject go = GameObject.Find(path);
            return go != null && go.activeInHierarchy;
        }

        [Fact]
        public void CardListSortsAndShowsDetailsOfOwnOtherAndMasterCardsWithTheLock()
        {
            var user = Player.AtHome();

            // Another player's leader, found by the friend search: no lock is offered.
            Assert.Null(Touchscreen.Tap("Menu"));
            Player.Await(() => Player.On(UIScene.Id.Menu));
            Assert.Null(Touchscreen.Tap("Friend"));
            Player.Await(() => Player.On(UIScene.Id.Friend));
            Assert.Null(Touchscreen.Tap("Search"));
            Assert.Null(Touchscreen.Type("userInput", "9001"));
            Assert.Null(Touchscreen.Tap("mainObject/Search"));
            Player.Await(() => Player.On(UIScene.Id.UserSearchResult) && Player.Shows("FriendCardView/name: Aoi"));
            Assert.Null(Touchscreen.Hold("FriendCardView/cardImage"));
            Player.Await(() => Player.On(UIScene.Id.CharacterDetails) && Player.Shows("info/name: 【Vanguard】Veteran　+1") && Player.Shows("info/Status/statusLevel: 12"));
            Assert.False(Active("Panel - CharacterDetails/Lock") || Active("Panel - CharacterDetails/UnLock"));
            Assert.Null(Touchscreen.Tap("Back"));
            Player.Await(() => Player.On(UIScene.Id.UserSearchResult));

            // The party hub's card list.
            Assert.Null(Touchscreen.Tap("Button 2"));
            Player.Await(() => Player.On(UIScene.Id.PartyFormation));
            Assert.Null(Touchscreen.Tap("CardOverview"));
            Player.Await(() => Player.On(UIScene.Id.CardOverview) && Player.Shows("CountText: 10 / 100"));

            // By level, highest first: the level 5 mage leads.
            Assert.Null(Touchscreen.Tap("Sort"));
            Player.Await(() => Player.On(UIScene.Id.CharacterSortPopup));
            Assert.Null(Touchscreen.Tap("ToggleLevel"));
            Assert.Null(Touchscreen.Tap("ToggleLower"));
            Assert.Null(Touchscreen.Tap("OK"));
            Player.Await(() => Player.On(UIScene.Id.CardOverview) && Player.Shows("GridCard#1/sortParamText: 5") && Player.Shows("GridCard#2/sortParamText: 1"));

            // Its details, locked and unlocked on the server.
            Assert.Null(Touchscreen.Tap("GridCard#1/Portrait"));
            Player.Await(() => Player.On(UIScene.Id.CharacterDetails) && Player.Shows("info/name: 【Mage】Adept") && Player.Shows("info/Status/statusLevel: 5"));
            JToken mage = user.Cards.First(c => (int)c["user_cards_id"] == 4);
            Assert.Null(Touchscreen.Tap("UnLock"));
            Player.Await(() => (int)mage["protection_flag"] == 1 && Active("Panel - CharacterDetails/Lock"));
            Assert.Null(Touchscreen.Tap("Lock"));
            Player.Await(() => (int)mage["protection_flag"] == 0 && Active("Panel - CharacterDetails/UnLock"));
            Assert.Null(Touchscreen.Tap("Back"));
            Player.Await(() => Player.On(UIScene.Id.CardOverview));

            // A master card, from the gacha's featured card: its base and maximum status.
            Assert.Null(Touchscreen.Tap("Button 4"));
            Player.Await(() => Player.On(UIScene.Id.Gacha));
            Assert.Null(Touchscreen.Hold("view/MainCard"));
            Player.Await(() => Player.On(UIScene.Id.CharacterDetails) && Player.Shows("(MAX:"));
        }
    }
}
