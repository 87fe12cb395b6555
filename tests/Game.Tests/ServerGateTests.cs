// The server gates on the title and login path, run as a returning user meets them: the stand-in's State switched
// (maintenance, ban, a newer client version, the data taken over to another device), the game booted as the start
// boots it, the title tapped, the popup read and its button tapped.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class ServerGateTests : IDisposable
    {
        private readonly GameServer.Server server = new GameServer.Server();

        public void Dispose()
        {
            Start.Boot.Stop();
            server.Stop();
            Environment.SetEnvironmentVariable("GAME_SERVER", null);
        }

        private static bool On(UIScene.Id id)
        {
            return UISceneManager.Instance != null && UISceneManager.Instance.currentScenes.Count > 0 && UISceneManager.Instance.currentScenes.Peek() == id;
        }

        [Theory]
        [InlineData("maintenance", "The server is under maintenance.", "Maintenance/view/buttonsContainer/CloseBt")]
        [InlineData("ban", "This account has been suspended.", "Maintenance/view/buttonsContainer/CloseBt")]
        [InlineData("takeover_away", "このアプリのデータはすでに引継ぎが完了しています。", "PopupMessageQuestion/view/buttonsContainer/OkBt")]
        [InlineData("update", "新しいバージョンがあります。", "PopupMessage/view/buttonsContainer/OkBt")]
        public void AReturningUserMeetsTheGateAndIsSentBack(string gate, string text, string button)
        {
            // A returning user (tutorial done, as a takeover leaves it) whose device keeps its takeover id.
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
            EngineLoop.Reset();
            UserLoginManager.Instance.FlushUserData();
            UserLoginManager.Instance.Start_Up = false;
            server.Start(0);
            Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
            GameServer.User user = server.State.CreateUser("Player", string.Empty);
            UserLoginManager.Instance.SetTakeOver(user.Uuid, user.Id, user.Name);
            UserLoginManager.Instance.FirstStartUp = "1";
            UserLoginManager.Instance.TakeoverID = user.TakeoverId;
            server.State.Maintenance = gate == "maintenance";
            server.State.Ban = gate == "ban";
            server.State.TakeoverAway = gate == "takeover_away";
            server.State.ClientVersion = gate == "update" ? "1.0.9" : "1.0.8";
            var log = new List<string>();
            Application.logMessageReceived += (condition, stack, type) => log.Add(condition);
            Start.Boot.Run();

            Assert.True(Frames.Until(() => On(UIScene.Id.PopupFirstAttention)));
            Assert.Null(Touchscreen.Tap("Panel - PopupFirstAttention/view/buttonsContainer/OkBt"));
            if (gate != "update")
            {
                Assert.True(Frames.Until(() => On(UIScene.Id.Splash)));
                Frames.Until(() => false, 1);
                Assert.Null(Touchscreen.Tap());
            }
            Assert.True(Frames.Until(() => Touchscreen.Screen().Contains(text)));
            Assert.Null(Touchscreen.Tap("Panel - " + button));
            if (gate == "update")
            {
                // The update popup stays and sends the user to the store.
                Assert.True(Frames.Until(() => log.Any(l => l.StartsWith("OpenURL https://play.google.com/"))));
                Assert.True(On(UIScene.Id.PopupMessage));
                return;
            }
            Assert.True(Frames.Until(() => On(UIScene.Id.Splash) && UISceneManager.Instance.currentScenes.Count == 1));
            // Taken over away: OK deletes this device's copy of the account.
            Assert.Equal(gate != "takeover_away", UserLoginManager.Instance.IsUserRegistered());
        }
    }
}
