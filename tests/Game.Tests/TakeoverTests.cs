// The account transfer job, run as its users run it: on one device the menu's takeover setting gives the
// takeover ID and a new password; on a second data folder the title's takeover button takes the account over
// with them, after the empty-field and wrong-password refusals the code checks.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class TakeoverTests : IDisposable
    {
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        // A device with its own data folder, booted from a fresh install (the server stays when one runs).
        private static void BootDevice()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
            EngineLoop.Reset();
            UserLoginManager.Instance.FlushUserData();
            UserLoginManager.Instance.Start_Up = false;
            UserLoginManager.Instance.RegisterUserReset();
            Start.Boot.Run();
            Assert.True(Frames.Until(() => On(UIScene.Id.PopupFirstAttention)));
            Assert.Null(Touchscreen.Tap("OkBt"));
            Assert.True(Frames.Until(() => On(UIScene.Id.PopupFirstPolicyConf)));
            Assert.Null(Touchscreen.Tap("OkBt"));
            Assert.True(Frames.Until(() => On(UIScene.Id.Splash)));
        }

        private static bool On(UIScene.Id id)
        {
            return UISceneManager.Instance != null && UISceneManager.Instance.currentScenes.Count > 0 && UISceneManager.Instance.currentScenes.Peek() == id;
        }

        private static bool Shows(string text)
        {
            return Touchscreen.Screen().Contains(text);
        }

        [Fact]
        public void AccountMovesToASecondDeviceWithItsIdAndPassword()
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", null);
            BootDevice();
            // A returning player (tutorial done) on the first device.
            var user = Start.Boot.Server.State.CreateUser("Player", "first-device");
            user.TutorialStep = 100;
            UserLoginManager.Instance.SetTakeOver(user.Uuid, user.Id, user.Name);

            // The title's login and download (the takeover counts as today's login: no login bonus), the news,
            // then home's menu leads to the takeover setting, which shows the ID.
            Frames.Until(() => false, 1);
            Assert.Null(Touchscreen.Tap());
            Assert.True(Frames.Until(() => On(UIScene.Id.News), 30), Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("Close"));
            Assert.True(Frames.Until(() => On(UIScene.Id.Main)));
            Assert.Null(Touchscreen.Tap("Menu"));
            Assert.True(Frames.Until(() => On(UIScene.Id.Menu)));
            Assert.Null(Touchscreen.Tap("TakeoverSetting"));
            Assert.True(Frames.Until(() => On(UIScene.Id.TakeoverSetting) && Shows("view/takeoverId: " + user.TakeoverId)));
            var ok = GameObject.Find("Panel - TakeoverSetting/view/okButton").GetComponent<Button>();
            Assert.False(ok.interactable);
            Assert.Null(Touchscreen.Type("takeoverPassword", "secret12"));
            Assert.Null(Touchscreen.Type("confPassword", "secret13"));
            Assert.False(ok.interactable);
            Assert.Null(Touchscreen.Type("confPassword", "secret12"));
            Assert.True(ok.interactable);
            Assert.Null(Touchscreen.Tap("okButton"));
            Assert.True(Frames.Until(() => On(UIScene.Id.TakeOverSettingFinish)));
            Assert.Contains("takeover_id: " + user.TakeoverId, Touchscreen.Screen());
            Assert.Contains("takeover_pass: secret12", Touchscreen.Screen());
            Assert.Equal("secret12", user.TakeoverPassword);
            string takeoverId = user.TakeoverId;

            // The second device: the title's takeover button.
            BootDevice();
            Assert.Null(Touchscreen.Tap("TakeOver"));
            Assert.True(Frames.Until(() => On(UIScene.Id.Takeover)));
            ok = GameObject.Find("Panel - Takeover/okBtn").GetComponent<Button>();
            Assert.False(ok.interactable);
            Assert.Null(Touchscreen.Type("takeoverId", takeoverId));
            Assert.False(ok.interactable);
            Assert.Null(Touchscreen.Type("takeoverPassword", "secret99"));
            Assert.True(ok.interactable);
            Assert.Null(Touchscreen.Tap("okBtn"));
            Assert.True(Frames.Until(() => On(UIScene.Id.PopupMessageClose)));
            Assert.Contains("ID、またはパスワードが正しくありません", Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("CloseBt"));
            Assert.True(Frames.Until(() => On(UIScene.Id.Takeover)));
            Assert.Null(Touchscreen.Type("takeoverId", takeoverId));
            Assert.Null(Touchscreen.Type("takeoverPassword", "secret12"));
            Assert.Null(Touchscreen.Tap("okBtn"));
            Assert.True(Frames.Until(() => On(UIScene.Id.TakeOverConf) && Shows("view_/takeoverId: " + takeoverId)));
            Assert.Null(Touchscreen.Tap("OK"));
            Assert.True(Frames.Until(() => Shows("ゲームデータの引継ぎが完了しました")));
            Assert.Equal(user.Id, PlayerPrefs.GetInt("user_master_id"));
            Assert.Equal(user.Uuid, PlayerPrefs.GetString("uuid"));
            Assert.Equal(1, PlayerPrefs.GetInt("tutorial_end"));
            Assert.NotEqual(takeoverId, user.TakeoverId);
        }

        [Theory]
        [InlineData("ABCD1234", "secret12", true)]
        [InlineData("ABCD1234", "0123456789abcdef", true)]
        [InlineData("ABCD123", "secret12", false)]
        [InlineData("ABCD12345", "secret12", false)]
        [InlineData("ABCD1234", "secret1", false)]
        [InlineData("ABCD1234", "0123456789abcdefg", false)]
        [InlineData("", "", false)]
        public void TakeoverFieldsNeedAnEightCharacterIdAndAnEightToSixteenCharacterPassword(string id, string password, bool enough)
        {
            var model = new TakeoverModel(null) { takeoverId = id, takeoverPassword = password };
            Assert.Equal(enough, model.IsEnoughTakeoverDataLength());
        }

        [Fact]
        public void ThePasswordSettingNeedsTheSamePasswordTwice()
        {
            var model = new TakeoverSettingModel(null) { takeoverPassword = "secret12", confPassword = "secret13" };
            Assert.False(model.IsMutchPassAndConfPass());
            model.confPassword = "secret12";
            Assert.True(model.IsMutchPassAndConfPass());
        }
    }
}
