// The card album, run as its users run it from the menu: the grid of the cards had, a card's details with its
// scenario tags, an uncleared quest's tag leading to the quest list and a cleared one's scenario replayed.
using System;
using System.Linq;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class AlbumTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        // The album's card grid from home, through the menu.
        private static void OpenAlbum()
        {
            Assert.Null(Touchscreen.Tap("Menu"));
            Player.Await(() => Player.On(UIScene.Id.Menu));
            Assert.Null(Touchscreen.Tap("Album"));
            Player.Await(() => Player.On(UIScene.Id.Album));
            Assert.Null(Touchscreen.Tap("AlbumCardOverview"));
            Player.Await(() => Player.On(UIScene.Id.AlbumCardOverview));
        }

        [Fact]
        public void ACardsDetailsReplayACharacterScenarioOnceItsQuestIsCleared()
        {
            var user = Player.AtHome();
            OpenAlbum();
            Assert.True(user.AlbumCards[1]);

            // The vanguard: its quests' tags; the second quest is not cleared, so its tag leads to the quest list.
            Assert.Null(Touchscreen.Tap("AlbumCardView#1"));
            Player.Await(() => Player.On(UIScene.Id.AlbumCardDetails) && Player.Shows("GrayStriptext 1: Vanguard's Trial"));
            Assert.True(Player.Shows("card_info_text: A brave front-line fighter.") && Player.Shows("GrayStriptext 0: Vanguard's Oath"));
            Assert.False(user.AlbumCards[1]);
            Assert.Null(Touchscreen.Tap("GrayStrip 1"));
            Player.Await(() => Player.On(UIScene.Id.MainQuestSelection) && Player.Shows("CharQuestTab: [on]"));

            Assert.Null(Touchscreen.Tap("Button 1"));
            Player.Await(() => Player.On(UIScene.Id.Main));
            OpenAlbum();
            Assert.Null(Touchscreen.Tap("AlbumCardView#1"));
            Player.Await(() => Player.On(UIScene.Id.AlbumCardDetails) && Player.Shows("GrayStriptext 0: Vanguard's Oath"));
            Assert.Null(Touchscreen.Tap("GrayStrip 0"));
            Player.Await(() => Player.Shows("ConfText: Vanguard's Oath"));
            // Cancelled, the question goes with its popup; asked again, OK replays the scenario.
            Assert.Null(Touchscreen.Tap("ConfPopup/Cancel"));
            Assert.False(Player.Shows("ConfText"));
            Assert.Null(Touchscreen.Tap("GrayStrip 0"));
            Player.Await(() => Player.Shows("ConfText: Vanguard's Oath"));
            Assert.Null(Touchscreen.Tap("OK"));
            Player.Await(() => Player.On(UIScene.Id.Scenario) && Player.Shows("NovelDialogue: A vanguard keeps every oath."));
            Assert.NotNull(user.Album["2_201_op"]);
        }
    }
}
