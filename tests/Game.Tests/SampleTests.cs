// The effect packages' samples, booted by name as `dotnet run --project start -- SCENE` boots them: the sampler
// opens each effect's sample scene, whose manager plays its effect on a button and steps it to its result panel
// and back to its select screen on taps; iTween's sample cubes move and turn over frames.
using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class SampleTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        private static bool Shown(string name)
        {
            return GameObject.Find(name) != null;
        }

        [Fact]
        public void SamplerPlaysEachEffectToItsEndOnTaps()
        {
            EngineLoop.Reset();
            Start.Boot.Run("Sample");
            EngineLoop.Frame();
            // The package's camera keeps its 4:3 on the portrait screen: a band across the middle.
            Assert.Equal(4f / 3f, Camera.main.aspect, 2);
            foreach (string sample in new[] { "Awakening", "Rebirth", "CharaExtend" })
            {
                Assert.Null(Touchscreen.Tap(sample));
                Assert.True(EngineLoop.RunUntil(() => Shown("Select"), 1f), sample);
                string play = sample == "Awakening" ? "SSR" : "Play";
                // Played to its end: the result panel, then a tap goes back to the select screen.
                Assert.Null(Touchscreen.Tap(play));
                Assert.False(Shown("Select"));
                Assert.True(EngineLoop.RunUntil(() => Shown("Parameter"), 20f), sample);
                Touchscreen.Tap();
                Assert.True(Shown("Select") && !Shown("Parameter"), sample);
                // A tap while it plays skips to the result panel.
                Assert.Null(Touchscreen.Tap(play));
                EngineLoop.RunFor(0.5f);
                Assert.False(Shown("Parameter"));
                Touchscreen.Tap();
                Assert.True(Shown("Parameter"), sample);
                Touchscreen.Tap();
                Assert.True(Shown("Select"), sample);
                Assert.Null(Touchscreen.Tap("Back"));
                Assert.False(Shown("Select"));
            }
        }

        [Fact]
        public void ITweenSampleCubesMoveAndTurn()
        {
            EngineLoop.Reset();
            Start.Boot.Run("iTweenSample");
            EngineLoop.Frame();
            Transform moving = GameObject.Find("Moving Cube").transform, turning = GameObject.Find("Turning Cube").transform;
            EngineLoop.RunFor(1.2f);
            Assert.Equal(2f, moving.localPosition.x, 1);
            Assert.InRange(Quaternion.Angle(Quaternion.identity, turning.localRotation), 60f, 120f);
            EngineLoop.RunFor(1f);
            Assert.Equal(0f, moving.localPosition.x, 1);
        }
    }
}
