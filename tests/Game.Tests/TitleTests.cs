// The title and sign-up jobs, run as a new user runs them: the start's boot (server stand-in, first scene),
// the touchscreen's taps, the screen read back.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The tests in this collection run one at a time because they share the engine loop and the
    /// singletons.
    /// </summary>
    [Collection("EngineLoop")]
    public class TitleTests : IDisposable
    {
        public TitleTests()
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", null);
            // A new folder named with a fresh GUID gives each test a device with no saved data.
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
            EngineLoop.Reset();
            // A fresh install: the game's singletons outlive a test in this process.
            UserLoginManager.Instance.FlushUserData();
            UserLoginManager.Instance.Start_Up = false;
            UserLoginManager.Instance.RegisterUserReset();
            // The boot starts only after the loop reset and the login flush, so it sees the fresh
            // install.
            Start.Boot.Run();
        }

        public void Dispose()
        {
            Start.Boot.Stop();
        }

        /// <summary>
        /// The scene shown is the one on top of the scene stack; the method returns false while the
        /// manager is missing or the stack is empty.
        /// </summary>
        private static bool On(UIScene.Id id)
        {
            return UISceneManager.Instance != null && UISceneManager.Instance.currentScenes.Count > 0 && UISceneManager.Instance.currentScenes.Peek() == id;
        }

        [Fact]
        public void NewUserSignsUpFromTheTitle()
        {
            Assert.True(Frames.Until(() => On(UIScene.Id.PopupFirstAttention)));
            Assert.Contains("Panel - Splash/app_version: 1.0.8", Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("OkBt"));
            Assert.True(Frames.Until(() => On(UIScene.Id.PopupFirstPolicyConf)));
            Assert.Null(Touchscreen.Tap("OkBt"));
            Assert.True(Frames.Until(() => On(UIScene.Id.Splash)));
            // The condition is never true, so this only lets about a second of frames pass before
            // the tap on the splash.
            Frames.Until(() => false, 1);
            Assert.Null(Touchscreen.Tap());
            Assert.True(Frames.Until(() => PlayerPrefs.GetInt("user_master_id") > 0));
            // With a fresh data folder, sign-up makes the only user that has a uuid; Single throws
            // if there is none or more than one.
            var user = Start.Boot.Server.State.Users.Values.Single(u => u.Uuid != null);
            Assert.Equal(PlayerPrefs.GetInt("user_master_id"), user.Id);
            Assert.Equal(PlayerPrefs.GetString("uuid"), user.Uuid);
            Assert.True(Frames.Until(() => user.TutorialStep == 100));
        }
    }
}
