// The battles, run as a returning user runs them from home through the start's own boot.
using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class BattleTests : IDisposable
    {
        private readonly ITestOutputHelper output;

        public BattleTests(ITestOutputHelper output)
        {
            this.output = output;
        }

        public void Dispose()
        {
            Start.Boot.Stop();
        }

        [Fact]
        public void BattleLoads()
        {
            var user = Player.AtHome();
            var helper = Sortie.Helper();
            Sortie.Begin(helper, 1);
            bool ok = Frames.Until(() => GameObject.Find("TBCExchangeManager") != null, 30);
            output.WriteLine(Touchscreen.Screen());
            Assert.True(ok);
            var scene = UnityEngine.Object.FindObjectOfType<MelnoZa.BattleScene>();
            ok = Frames.Until(() => (scene = UnityEngine.Object.FindObjectOfType<MelnoZa.BattleScene>()) != null && scene.IsWait() && !scene.IsCommandOff(), 30);
            output.WriteLine("wait: " + ok);
            output.WriteLine(Touchscreen.Screen());
            for (int i = 0; i < 6 && ok; i++)
            {
                output.WriteLine("tap: " + Touchscreen.Tap("attackButton"));
                ok = Frames.Until(() => scene.IsWait() && !scene.IsCommandOff(), 30);
                output.WriteLine("wait: " + ok);
                output.WriteLine(Touchscreen.Screen());
            }
            foreach (var c in UnityEngine.Object.FindObjectsOfType<Battle.TBC.BattleCharacter>()) output.WriteLine(c.name + ": " + string.Join(",", System.Linq.Enumerable.Select(c.GetComponents<Component>(), x => x.GetType().Name)));
        }
    }
}
