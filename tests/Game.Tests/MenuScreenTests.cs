// The menu's screens, run as their users run them: the generic popups with their callbacks, the connecting overlay
// and the popup of an unexpected exception; the settings saved, read back after a restart, cancelled and reset;
// the profile from the server's data and its name and self-introduction changed, an empty name refused.
using System;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Shares the "EngineLoop" collection, so these tests never run at the same time as the other
    /// game tests.
    /// </summary>
    [Collection("EngineLoop")]
    public class MenuScreenTests : IDisposable
    {
        /// <summary>
        /// Path prefix for the input popup's buttons; CancelBt or OkBt is appended to it.
        /// </summary>
        private const string InputPopup = "Panel - PopupInputQuestion/buttonsContainer/";
        /// <summary>
        /// The OK button of the plain message popup, which several steps close.
        /// </summary>
        private const string MessageOk = "Panel - PopupMessage/view/buttonsContainer/OkBt";

        // The quality level is the engine's, kept across tests: a test that changes it puts it back.
        private int quality = -1;

        /// <summary>
        /// Only a test that stored the quality level sets it back; -1 means untouched. Passing true
        /// applies the expensive changes too, so the level is fully restored before the game is
        /// stopped.
        /// </summary>
        public void Dispose()
        {
            if (quality >= 0)
            {
                QualitySettings.SetQualityLevel(quality, true);
            }
            Start.Boot.Stop();
        }

        /// <summary>
        /// Opens the menu, then the entry whose panel child carries the enum's name. The name is
        /// also the failure message if the screen never appears.
        /// </summary>
        private static void OpenFromMenu(UIScene.Id entry)
        {
            Assert.Null(Touchscreen.Tap("Menu"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Menu)));
            Assert.Null(Touchscreen.Tap("Panel - Menu/" + entry));
            Assert.True(Frames.Until(() => Player.On(entry)), entry.ToString());
        }

        /// <summary>
        /// The overlay counts as up only while its panel object exists under the scene manager.
        /// </summary>
        private static bool Connecting()
        {
            return GameObject.Find("_GAMEUI/Canvas/UISceneManager/Panel - Connect") != null;
        }

        [Fact]
        public void TheConnectingOverlayCoversARequestAnInputPopupsCancelClearsItAndAnExceptionsPopupLeadsToTheTitle()
        {
            Player.AtHome();
            Assert.Null(Touchscreen.Tap("Menu"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Menu)));
            Assert.Null(Touchscreen.Tap("Panel - Menu/Profile"));
            // This is checked straight after the tap, before any frame runs, so the overlay must
            // be up while the profile request is still pending.
            Assert.True(Connecting());
            // The profile must open and the overlay must be gone by then.
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Profile) && !Connecting()));

            Assert.Null(Touchscreen.Tap("ChangeName"));
            // The field starts filled with the current name.
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupInputQuestion) && Player.Shows("PopupInputQuestion/textField: Player")));
            Assert.Null(Touchscreen.Type("textField", "Morpheus"));
            Assert.Null(Touchscreen.Tap(InputPopup + "CancelBt"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Profile)));
            // Reached through transform.Find, which also finds the hidden popup panel, unlike
            // GameObject.Find. The cancel must have emptied the typed text.
            Assert.Equal(string.Empty, GameObject.Find("_GAMEUI/Canvas/UISceneManager").transform.Find("Panel - PopupInputQuestion/textField").GetComponent<InputField>().text);

            // An exception that is only logged, with no screen handling it, is enough to raise the
            // error popup.
            Debug.LogException(new InvalidOperationException("a fault no screen expects"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupMessage) && Player.Shows("予期せぬエラーが発生しました。")));
            Assert.Null(Touchscreen.Tap(MessageOk));
            // Closing that popup sends the player back to the splash (title) screen.
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Splash)));
        }

        [Fact]
        public void SettingsAreSavedAndReadBackAfterARestartAndACancelOrTheDefaultsAskFirst()
        {
            Player.AtHome();
            // Stored before anything changes, so Dispose can put the engine's level back.
            quality = QualitySettings.GetQualityLevel();
            OpenFromMenu(UIScene.Id.Settings);
            // The BGM slider starts at its default of 70.
            Assert.Contains("Settings/view/bgm_slider: [70]", Touchscreen.Screen());
            Assert.Null(Touchscreen.Type("bgm_slider", "40"));
            Assert.Null(Touchscreen.Tap("se_mute"));
            Assert.Null(Touchscreen.Type("graphics_slider", "2"));
            Assert.Null(Touchscreen.Tap("buttle_auto_toggle_on"));
            Assert.Null(Touchscreen.Tap("ae_toggle_off"));
            Assert.Null(Touchscreen.Tap("event_toggle_off"));
            Assert.Null(Touchscreen.Tap("Panel - Settings/OK"));
            // On failure, the whole screen dump is given as the assert's message.
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupMessage) && Player.Shows("設定の変更を完了しました。")), Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap(MessageOk));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Settings)), Touchscreen.Screen());
            // Graphics setting 2 is applied to the engine's quality level as soon as it is saved.
            Assert.Equal(2, QualitySettings.GetQualityLevel());

            // A restart on the same device reads the saved settings back.
            EngineLoop.Reset();
            // The restart resets the loop and makes a fresh login manager before booting again, so
            // only what was saved on the device carries over.
            new UserLoginManager();
            Start.Boot.Run();
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Splash)), Touchscreen.Screen());
            // A tap with no target taps anywhere on the splash screen.
            Assert.Null(Touchscreen.Tap());
            // Up to 90 seconds are allowed for login and download to reach the news screen.
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.News), 90), Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("Close"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Main)));
            OpenFromMenu(UIScene.Id.Settings);
            // Every value set before the restart comes back: BGM 40, SE muted, graphics 2, auto
            // battle on, the AE notice off. The BE notice keeps its default of on.
            foreach (string shown in new[] { "bgm_slider: [40]", "se_mute: [on]", "graphics_slider: [2]", "buttle_auto_toggle_on: [on]", "ae_toggle_on: [off]", "be_toggle_on: [on]", "event_toggle_off: [on]" })
            {
                Assert.Contains("Settings/view/" + shown, Touchscreen.Screen());
            }

            // A change cancelled asks first: kept on its cancel, thrown away on its OK.
            Assert.Null(Touchscreen.Tap("bgm_mute"));
            // Cancelling with an unsaved change (the BGM mute) asks before throwing it away.
            Assert.Null(Touchscreen.Tap("Panel - Settings/Cancel"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupMessageQuestion) && Player.Shows("変更した設定内容が破棄されます。")));
            // The question's cancel keeps the change on the screen, as the next check shows.
            Assert.Null(Touchscreen.Tap("CancelBt"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Settings)));
            Assert.Contains("bgm_mute: [on]", Touchscreen.Screen());
            // Defaults also ask first; OK resets what is shown, BGM back to 70, without saving it.
            Assert.Null(Touchscreen.Tap("Panel - Settings/Default"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupMessageQuestion) && Player.Shows("初期状態に戻りますが")));
            Assert.Null(Touchscreen.Tap("OkBt"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Settings) && Player.Shows("bgm_slider: [70]")));
            // A confirmed cancel now drops both the mute and the defaults and returns to the main
            // screen.
            Assert.Null(Touchscreen.Tap("Panel - Settings/Cancel"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupMessageQuestion)));
            Assert.Null(Touchscreen.Tap("OkBt"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Main)));
            // The saved values: BGM 40, BGM not muted (the mute was dropped), SE muted, graphics
            // 2.
            Assert.Equal(new[] { 40, 0, 1, 2 }, new[] { PlayerPrefs.GetInt("bgm_volume"), PlayerPrefs.GetInt("is_bgm_mute"), PlayerPrefs.GetInt("is_se_mute"), PlayerPrefs.GetInt("graphic_mode") });
            // Opened again, the screen shows the saved settings, not the dropped ones.
            OpenFromMenu(UIScene.Id.Settings);
            // Reopening shows the saved values rather than the defaults that were dropped.
            Assert.True(Player.Shows("Settings/view/bgm_slider: [40]") && Player.Shows("Settings/view/ae_toggle_on: [off]"), Touchscreen.Screen());
        }

        /// <summary>
        /// Besides the name and introduction, this also checks a refused change during maintenance.
        /// </summary>
        [Fact]
        public void TheProfileShowsTheServersDataAndTakesANewNameAndIntroductionButNotAnEmptyName()
        {
            var user = Player.AtHome();
            OpenFromMenu(UIScene.Id.Profile);
            // Coins and free stones are read from the user's server status; the main card's name
            // and HP are shown too.
            foreach (string shown in new[] { "userName: Player", "coin: " + user.Status["money"], "freeStone: " + user.Stone["possession_value_free"], "mainName1: Vanguard", "mainHp: 500" })
            {
                Assert.True(Player.Shows("Panel - Profile/" + shown), Touchscreen.Screen());
            }

            // An empty name is refused before it is sent; one past ten characters is cut to ten as it is typed.
            Assert.Null(Touchscreen.Tap("ChangeName"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupInputQuestion)));
            // A single space counts as empty and is refused.
            Assert.Null(Touchscreen.Type("textField", " "));
            Assert.Null(Touchscreen.Tap(InputPopup + "OkBt"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupMessage) && Player.Shows("名前を入力してください")));
            Assert.Null(Touchscreen.Tap(MessageOk));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Profile)));
            // The refused name never reached the server.
            Assert.Equal("Player", user.Name);
            Assert.Null(Touchscreen.Tap("ChangeName"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupInputQuestion)));
            // 21 characters are typed, and the field keeps the first ten.
            Assert.Null(Touchscreen.Type("textField", "Trinity-of-the-Matrix"));
            // The newline after the text shows that the field's line ends at "Trinity-of".
            Assert.Contains("PopupInputQuestion/textField: Trinity-of\n", Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap(InputPopup + "OkBt"));
            // The confirmation quotes the new name in 『』.
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupMessage) && Player.Shows("『Trinity-of』")));
            Assert.Null(Touchscreen.Tap(MessageOk));
            // The top bar shows the new name as well.
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Profile) && Player.Shows("Top bar/playerName: Trinity-of")));
            Assert.Equal("Trinity-of", user.Name);

            Assert.Null(Touchscreen.Tap("ChangeComment"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupInputQuestion)));
            Assert.Null(Touchscreen.Type("textField", "Hello there"));
            Assert.Null(Touchscreen.Tap(InputPopup + "OkBt"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupMessage) && Player.Shows("自己紹介を変更しました。")));
            Assert.Null(Touchscreen.Tap(MessageOk));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Profile) && Player.Shows("Panel - Profile/description: Hello there")));
            // The introduction is stored in the server's status.
            Assert.Equal("Hello there", (string)user.Status["introduction_comment"]);

            // During maintenance a change is refused with the server's maintenance message.
            Start.Boot.Server.State.Maintenance = true;
            Assert.Null(Touchscreen.Tap("ChangeComment"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupInputQuestion)));
            Assert.Null(Touchscreen.Type("textField", "Back soon"));
            Assert.Null(Touchscreen.Tap(InputPopup + "OkBt"));
            // The change goes to the server, and the maintenance answer opens the maintenance
            // screen instead of the confirmation.
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Maintenance)), Touchscreen.Screen());
            Assert.Contains("The server is under maintenance.", Touchscreen.Screen());
            // The server kept the previous introduction.
            Assert.Equal("Hello there", (string)user.Status["introduction_comment"]);
        }
    }
}
