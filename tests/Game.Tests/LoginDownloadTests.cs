// The login of a returning user and the download that follows it, run as its users run them: the start's boot,
// sign-up on the title, a restart with the tutorial done, the touchscreen's taps, the screen read back.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    [Collection("EngineLoop")]
    public class LoginDownloadTests : IDisposable
    {
        private readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        public LoginDownloadTests()
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", null);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
            EngineLoop.Reset();
            UserLoginManager.Instance.FlushUserData();
            UserLoginManager.Instance.Start_Up = false;
            UserLoginManager.Instance.RegisterUserReset();
            Start.Boot.Run();
        }

        public void Dispose()
        {
            Start.Boot.Stop();
        }

        private static bool On(UIScene.Id id)
        {
            return UISceneManager.Instance != null && UISceneManager.Instance.currentScenes.Count > 0 && UISceneManager.Instance.currentScenes.Peek() == id;
        }

        // Sign-up on the title, on to the tutorial's download screen and its tips; then the tutorial is marked
        // done as its end does, and the game starts again (same data folder, same server).
        private GameServer.User SignUpAndRestart()
        {
            Assert.True(Frames.Until(() => On(UIScene.Id.PopupFirstAttention)));
            Touchscreen.Tap("OkBt");
            Assert.True(Frames.Until(() => On(UIScene.Id.PopupFirstPolicyConf)));
            Touchscreen.Tap("OkBt");
            Assert.True(Frames.Until(() => On(UIScene.Id.Splash)));
            Frames.Until(() => false, 1);
            Touchscreen.Tap();
            Assert.True(Frames.Until(() => On(UIScene.Id.TutorialLoading), 90), Touchscreen.Screen());
            Assert.Contains("Panel - TutorialLoading/TipsText: ", Touchscreen.Screen());
            UserLoginManager.Instance.TutorialEnd = 1;
            EngineLoop.Reset();
            UserLoginManager.Instance.Start_Up = false;
            Start.Boot.Run();
            return Start.Boot.Server.State.Users.Values.Single(u => u.Uuid != null);
        }

        private void LogIn()
        {
            Assert.True(Frames.Until(() => On(UIScene.Id.PopupFirstAttention)));
            Touchscreen.Tap("OkBt");
            Assert.True(Frames.Until(() => On(UIScene.Id.Splash)));
            Assert.Contains("Panel - Splash/user_id: 0000001", Touchscreen.Screen());
            Frames.Until(() => false, 1);
            Touchscreen.Tap();
        }

        [Fact]
        public void ReturningUserLogsInAndReachesTheDownloadScreen()
        {
            GameServer.User user = SignUpAndRestart();
            LogIn();
            Assert.True(Frames.Until(() => On(UIScene.Id.Download)));
            Assert.Equal(1, user.LoginCount);
            Assert.Equal(1, AW_LoginBonusManager.LoginBonusManager.Instance.Bonus.Count);
            Assert.Contains("Panel - Download/TipsText: ", Touchscreen.Screen());
        }

        [Fact]
        public void DownloadStoresTheBundlesAndGoesOnToTheLoginBonusAndHome()
        {
            GameServer.User user = SignUpAndRestart();
            // The bundles that the tutorial's download stored are gone: this download fetches them again.
            Directory.Delete(Path.Combine(dataDir, "files", "AssetsData"), true);
            LogIn();
            Assert.True(Frames.Until(() => On(UIScene.Id.LoginBonus), 90), Touchscreen.Screen());
            Assert.NotEmpty(user.AssetVersion);
            Assert.True(File.Exists(Path.Combine(dataDir, "files", "AssetsData", "tips")));
            Assert.True(File.Exists(Path.Combine(dataDir, "files", "AssetsData", "toonshading")));
            // The master tables fetched are kept in the cache (SaveLoadManager) and read back.
            Assert.True(AW_MasterManager.MasterManager.Instanse.loadLocal(AW_SaveLoadManager.SaveLoadManager.saveList.MST_CARD));
            Assert.Contains("Panel - LoginBonus/core/days/number: 1", Touchscreen.Screen());
            // The login bonus goes on to home (party, status, presents, events, friends, the main cards) and the
            // news, whose entries count as read; closed, home shows the news ticker and the day's bonus as a present (beside
            // the six welcome gifts).
            Assert.True(Frames.Until(() => Touchscreen.Tap() == null && Frames.Until(() => On(UIScene.Id.News), 1)));
            Assert.Contains("Panel - News/listParent/info 1/label: Server stand-in notes", Touchscreen.Screen());
            Assert.Equal(0, AW_GameInfoManager.GameInfoManager.Instance.getInfomationNewCount());
            Assert.Null(Touchscreen.Tap("Close"));
            Assert.True(Frames.Until(() => On(UIScene.Id.Main) && Touchscreen.Screen().Contains("Panel - Main/circular_text: Welcome")));
            Assert.Contains("Panel - Main/giftCounter: 7", Touchscreen.Screen());
            Assert.Equal(new[] { 1, 3, 4 }, GameObject.Find("Panel - Main").GetComponent<MainPanelController>().Icons.Select(i => i.SetCardId).OrderBy(id => id));
        }
    }
}
