// A player at the device, as the tests drive the game: a fresh install booted through the start, and a
// returning user (tutorial done) logged in through the title, the download and the news to home.
using System;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public static class Player
    {
        public static bool On(UIScene.Id id)
        {
            return UISceneManager.Instance != null && UISceneManager.Instance.currentScenes.Count > 0 && UISceneManager.Instance.currentScenes.Peek() == id;
        }

        public static bool Shows(string text)
        {
            return Touchscreen.Screen().Contains(text);
        }

        /// <summary>Runs frames until the condition holds; else fails with the test's line and what the screen shows.</summary>
        public static void Await(Func<bool> condition, [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            Assert.True(Frames.Until(condition), "line " + line + ":\n" + Touchscreen.Screen());
        }

        // An earlier device's bundles: once its download has ended there, each later device starts with a copy of them,
        // and its download finds nothing new (LoginDownloadTests download).
        private static string bundles;

        /// <summary>A device with its own data folder, booted from a fresh install to the title (the server stays when one runs).</summary>
        public static void BootDevice()
        {
            string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            string assets = Path.Combine(dataDir, "files", "AssetsData");
            if (bundles != null && File.Exists(Path.Combine(bundles, "BU_DATA.txt")))
            {
                Directory.CreateDirectory(assets);
                foreach (string file in Directory.GetFiles(bundles))
                {
                    File.Copy(file, Path.Combine(assets, Path.GetFileName(file)));
                }
            }
            else
            {
                bundles = assets;
            }
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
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

        /// <summary>
        /// The game cut off in a battle (its process ends: the battles' connection singletons go); the same account logs
        /// in on the device again, the server unchanged, and takes the login's offer of the cut-off battle.
        /// </summary>
        public static void ResumeCutOffBattle(GameServer.User user)
        {
            BattleConnectManager.Instance.Destroy();
            RaidBattleConnectManager.Instance.Destroy();
            LegionBattleConnectManager.Instance.Destroy();
            Environment.SetEnvironmentVariable("GAME_SERVER", Start.Boot.Server.Url);
            BootDevice();
            UserLoginManager.Instance.SetTakeOver(user.Uuid, user.Id, user.Name);
            Frames.Until(() => false, 1);
            Assert.Null(Touchscreen.Tap());
            Await(() => On(UIScene.Id.PopupMessageQuestion) && Shows("ミッションを再開しますか"));
            Assert.Null(Touchscreen.Tap("OkBt"));
        }

        /// <summary>
        /// A returning user (tutorial done; its server state set up as given) on a new device with the start's own
        /// server: the title's login and download (the account handed to the device counts as today's login), the news
        /// closed, then home. The events held now have been opened from home today, but those of the types given, which
        /// home opens by itself.
        /// </summary>
        public static GameServer.User AtHome(Action<GameServer.User> setUp = null, params int[] eventTypesToOpen)
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", null);
            BootDevice();
            var user = Start.Boot.Server.State.CreateUser("Player", "test-device");
            user.TutorialStep = 100;
            if (setUp != null)
            {
                setUp(user);
            }
            UserLoginManager.Instance.SetTakeOver(user.Uuid, user.Id, user.Name);
            Frames.Until(() => false, 1);
            Assert.Null(Touchscreen.Tap());
            Assert.True(Frames.Until(() => On(UIScene.Id.News), 90), Touchscreen.Screen());
            foreach (var term in Start.Boot.Server.State.Schedule["event_term_masters"].Where(t => !eventTypesToOpen.Contains((int)t["event_type_masters_id"])))
            {
                EventTermManager.Instance.setFirstShow((int)term["event_type_masters_id"], (int)term["masters_id"]);
            }
            Assert.Null(Touchscreen.Tap("Close"));
            Assert.True(Frames.Until(() => On(UIScene.Id.Main)));
            return user;
        }
    }
}
