// The battles, run as a returning user runs them from home, through the quest confirmation's start.
using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class BattleTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        [Fact]
        public void TheBattleLoadFetchesTheDecksLoadsTheStageAndShowsTheTips()
        {
            var user = Player.AtHome();
            int stamina = (int)user.Status["now_stamina"];
            Sortie.Begin(101);
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.BattleLoad)));
            Assert.Contains("TipsText: ", Touchscreen.Screen());
            Assert.True(Sortie.Commands(), Touchscreen.Screen());
            // The stage scene replaced the first one; the party is the deck's three cards and the helper.
            Assert.Null(GameObject.Find("_GAMEUI"));
            Assert.True(Player.Shows("chapterName: 1-1 The Gate") && Player.Shows("waveCounter: 1/3") && Player.Shows("partyStatus 3/hpText"));
            Assert.Equal(stamina - 3, (int)user.Status["now_stamina"]);
            Assert.Equal(1, (int)user.InterruptedMission["current_wave_no"]);
        }
    }
}
