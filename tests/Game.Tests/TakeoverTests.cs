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
    /// <summary>
    /// Every test class in the "EngineLoop" collection runs one after another, never in parallel,
    /// because they all drive the same engine loop and boot.
    /// </summary>
    [Collection("EngineLoop")]
    public class TakeoverTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so the boot is
        /// stopped before the next test boots its own.
        /// </summary>
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        [Fact]
        public void AccountMovesToASecondDeviceWithItsIdAndPassword()
        {
            // A returning player (tutorial done) on the first device, at home; its menu leads to the takeover
            // setting, which shows the ID.
            var user = Player.AtHome();
            Assert.Null(Touchscreen.Tap("Menu"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Menu)));
            Assert.Null(Touchscreen.Tap("TakeoverSetting"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.TakeoverSetting) && Player.Shows("view/takeoverId: " + user.TakeoverId)));
            // The button is kept so its interactable flag can be read after each field is typed:
            // off while the fields are empty, still off while "secret12" and "secret13" differ, on
            // once both read "secret12".
            var ok = GameObject.Find("Panel - TakeoverSetting/view/okButton").GetComponent<Button>();
            Assert.False(ok.interactable);
            Assert.Null(Touchscreen.Type("takeoverPassword", "secret12"));
            Assert.Null(Touchscreen.Type("confPassword", "secret13"));
            Assert.False(ok.interactable);
            Assert.Null(Touchscreen.Type("confPassword", "secret12"));
            Assert.True(ok.interactable);
            Assert.Null(Touchscreen.Tap("okButton"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.TakeOverSettingFinish)));
            Assert.Contains("takeover_id: " + user.TakeoverId, Touchscreen.Screen());
            Assert.Contains("takeover_pass: secret12", Touchscreen.Screen());
            // The server's user record now holds the password typed on the first device, not only
            // the finish screen.
            Assert.Equal("secret12", user.TakeoverPassword);
            // The ID is copied before the takeover so the last check can show the account got a
            // different one.
            string takeoverId = user.TakeoverId;

            // The second device: the title's takeover button.
            Player.BootDevice();
            Assert.Null(Touchscreen.Tap("TakeOver"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Takeover)));
            // Here the button turns on once both fields hold enough characters; "secret99" is
            // eight characters long, so the tap is allowed and the wrong password is refused only
            // after the request, by the close popup.
            ok = GameObject.Find("Panel - Takeover/okBtn").GetComponent<Button>();
            Assert.False(ok.interactable);
            Assert.Null(Touchscreen.Type("takeoverId", takeoverId));
            Assert.False(ok.interactable);
            Assert.Null(Touchscreen.Type("takeoverPassword", "secret99"));
            Assert.True(ok.interactable);
            Assert.Null(Touchscreen.Tap("okBtn"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupMessageClose)));
            Assert.Contains("ID、またはパスワードが正しくありません", Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("CloseBt"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Takeover)));
            // Both fields are typed again after the refusal before the second try.
            Assert.Null(Touchscreen.Type("takeoverId", takeoverId));
            Assert.Null(Touchscreen.Type("takeoverPassword", "secret12"));
            Assert.Null(Touchscreen.Tap("okBtn"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.TakeOverConf) && Player.Shows("view_/takeoverId: " + takeoverId)));
            Assert.Null(Touchscreen.Tap("OK"));
            Assert.True(Frames.Until(() => Player.Shows("ゲームデータの引継ぎが完了しました")));
            // The second data folder's PlayerPrefs now carry the first device's account id, uuid
            // and finished tutorial.
            Assert.Equal(user.Id, PlayerPrefs.GetInt("user_master_id"));
            Assert.Equal(user.Uuid, PlayerPrefs.GetString("uuid"));
            Assert.Equal(1, PlayerPrefs.GetInt("tutorial_end"));
            // After a successful takeover the user's takeover ID no longer equals the one that was
            // typed.
            Assert.NotEqual(takeoverId, user.TakeoverId);
        }

        /// <summary>
        /// The ID must be exactly eight characters and the password from eight to sixteen: seven-
        /// or nine-character IDs, a seven- or seventeen-character password, and empty fields all
        /// fail.
        /// </summary>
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
            // Only the length check is run, so the model is built with null and no screen.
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
