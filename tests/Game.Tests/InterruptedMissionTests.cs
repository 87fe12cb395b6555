// The interrupted-battle job, run as a returning user runs it: the server keeps a battle that was cut off, the
// title's login offers to resume it, and its cancel clears it and goes on to the download screen.
using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class InterruptedMissionTests : IDisposable
    {
        public InterruptedMissionTests()
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", null);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
            EngineLoop.Reset();
            UserLoginManager.Instance.FlushUserData();
            UserLoginManager.Instance.Start_Up = false;
            UserLoginManager.Instance.RegisterUserReset();
            Start.Boot.Run();
        }

        public void Dispose()
        {
            // The download screen's requests end before the server does.
            Frames.Until(() => QuavoVio.APIManager.Instance.isFinish(), 10);
            Start.Boot.Stop();
            // The returning user's identity stays in the game's singleton: the next test starts from a fresh install.
            UserLoginManager.Instance.FlushUserData();
        }

        private static bool On(UIScene.Id id)
        {
            return UISceneManager.Instance != null && UISceneManager.Instance.currentScenes.Count > 0 && UISceneManager.Instance.currentScenes.Peek() == id;
        }

        [Fact]
        public void LoginOffersTheInterruptedBattleAndItsCancelGoesOnToTheDownload()
        {
            // A returning user: signed up and through the tutorial, a battle of mission 1 cut off at wave 2.
            var user = Start.Boot.Server.State.CreateUser("Player", "test");
            user.TutorialStep = 9999;
            Start.Boot.Server.State.SetInterruptedMission(user.Id, 1, 2);
            UserLoginManager.Instance.SetTakeOver(user.Uuid, user.Id, user.Name);

            Assert.True(Frames.Until(() => On(UIScene.Id.PopupFirstAttention)), Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("OkBt"));
            Assert.True(Frames.Until(() => On(UIScene.Id.PopupFirstPolicyConf)), Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("OkBt"));
            Assert.True(Frames.Until(() => On(UIScene.Id.Splash)), Touchscreen.Screen());
            Frames.Until(() => false, 1);
            Assert.Null(Touchscreen.Tap());
            Assert.True(Frames.Until(() => On(UIScene.Id.PopupMessageQuestion)), Touchscreen.Screen());
            Assert.Contains("ミッションを再開しますか", Touchscreen.Screen());
            Assert.NotNull(user.InterruptedMission);
            Assert.Null(Touchscreen.Tap("CancelBt"));
            Assert.True(Frames.Until(() => UISceneManager.Instance.currentScenes.Contains(UIScene.Id.Download)), Touchscreen.Screen());
            Assert.Null(user.InterruptedMission);
        }
    }
}
