// The first scene's hidden debug overlay, run from the title as a tester runs it: opened and closed, the prefs
// readout, the fake user id and the account switch (a non-number refused), the purchase parameters mirrored both
// ways, the purchase info, the novel test scene loading a script by URL; the maintenance switch has gone when the
// scene wakes.
using System;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class DebugPanelTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        [Fact]
        public void DebugPanelReadsAndSetsThePrefsAndParameters()
        {
            Player.BootDevice();
            Assert.Null(GameObject.FindObjectOfType<DebugMaintenance>());
            Assert.NotNull(Touchscreen.Tap("PrefShow"));
            Assert.Null(Touchscreen.Tap("DebugButton"));
            Assert.Null(Touchscreen.Type("FakeUserId", "12x"));
            Assert.Equal(0, PlayerPrefs.GetInt("user_master_id"));
            Assert.Null(Touchscreen.Type("FakeUserId", "1234"));
            Assert.Equal(1234, PlayerPrefs.GetInt("user_master_id"));
            Assert.Null(Touchscreen.Tap("PrefShow"));
            Assert.True(Player.Shows("Pref/prefTxt: UserId : 1234\\nUUID : \\n"));
            Assert.Contains("Connect : https://api.game.example/", Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("Hide"));
            Assert.False(Player.Shows("prefTxt"));

            var user = Start.Boot.Server.State.CreateUser("Other", "other-device");
            Assert.Null(Touchscreen.Tap("DebugButton"));
            Assert.Null(Touchscreen.Tap("SetUserShow"));
            Assert.Null(Touchscreen.Type("UserId", "one"));
            Assert.Null(Touchscreen.Type("UUId", user.Uuid));
            Assert.Null(Touchscreen.Tap("SetUser/OK"));
            Assert.Equal(1234, PlayerPrefs.GetInt("user_master_id"));
            Assert.Null(Touchscreen.Type("UserId", user.Id.ToString()));
            Assert.Null(Touchscreen.Tap("SetUser/OK"));
            Assert.Equal(user.Id, UserLoginManager.Instance.UserId);
            Assert.Equal(user.Uuid, PlayerPrefs.GetString("uuid"));

            // A toggle's change is kept in the debug parameters, which the panel shows again when it opens.
            Toggle retry = GameObject.FindObjectOfType<DebugPanel>().RetryGetReceipt;
            Assert.Null(Touchscreen.Tap("DebugButton"));
            foreach (bool on in new[] { true, false })
            {
                Assert.Null(Touchscreen.Tap("SetParamShow"));
                Assert.Null(Touchscreen.Tap("RetryGetReceipt"));
                Assert.Null(Touchscreen.Tap("SetParam/Close"));
                retry.SetIsOnWithoutNotify(!on);
                Assert.Null(Touchscreen.Tap("SetParamShow"));
                Assert.Equal(on, retry.isOn);
                Assert.Null(Touchscreen.Tap("SetParam/Close"));
            }

            Assert.Null(Touchscreen.Tap("PurchaseInfo"));
            Assert.True(Player.Shows("purchaseInfo: Purchase Not Initialized"));
            Assert.Null(Touchscreen.Tap("DebugButton"));
            Assert.Null(Touchscreen.Tap("PurcaseInfo/Close"));
            Assert.False(Player.Shows("purchaseInfo"));
            Assert.NotNull(Touchscreen.Tap("PurchaseInfo"));

            // The novel test scene loads a script by its URL and plays it; a wrong URL shows the error.
            Assert.Null(Touchscreen.Tap("DebugButton"));
            Assert.Null(Touchscreen.Tap("Novel"));
            Assert.True(Frames.Until(() => GameObject.Find("LoadTest") != null));
            Assert.Null(Touchscreen.Type("URL", "https://cdn.game.example/pro/static/android/novel.json"));
            Assert.Null(Touchscreen.Tap("Load"));
            Assert.True(Frames.Until(() => Player.Shows("LoadTest/Error: System.Collections.Generic.KeyNotFoundException")));
            Assert.Null(Touchscreen.Tap("Restart"));
            Assert.True(Frames.Until(() => Player.Shows("LoadTest/URL: https://cdn.game.example/pro/static/android/novel.json")));
            Assert.Null(Touchscreen.Type("URL", "https://cdn.game.example/pro/static/android/novel_test.json"));
            Assert.Null(Touchscreen.Tap("Load"));
            Assert.True(Frames.Until(() => Player.Shows("nameplate: Tester")));
            Assert.True(Frames.Until(() => { Touchscreen.Tap("Tap"); return Player.Shows("Its pictures come by URL too."); }));
        }
    }
}
