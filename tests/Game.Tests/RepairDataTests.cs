// Repair data on the title, run as its user runs it: the title's Repair button, the confirmation, the asset data
// wiped, the popup that says so, and back to the title.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, never in parallel, so these tests
    /// never share the engine loop and its singletons with a running test of another class in the
    /// "EngineLoop" collection.
    /// </summary>
    [Collection("EngineLoop")]
    public class RepairDataTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a first-run device: no
        /// server address, an empty data folder of its own, the engine reset and the stored login
        /// wiped before the boot starts.
        /// </summary>
        public RepairDataTests()
        {
            Environment.SetEnvironmentVariable("GAME_SERVER", null);
            // The "N" format gives 32 hex digits with no hyphens, so the folder name is unique for
            // each run.
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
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

        /// <summary>
        /// Returns false while no scene manager exists or its stack is empty, so waits can start
        /// before the boot has built the title.
        /// </summary>
        private static bool On(UIScene.Id id)
        {
            return UISceneManager.Instance != null && UISceneManager.Instance.currentScenes.Count > 0 && UISceneManager.Instance.currentScenes.Peek() == id;
        }

        [Fact]
        public void RepairWipesTheAssetDataAndReturnsToTheTitle()
        {
            // A file is put into the asset folder so the repair has something to remove and the
            // empty check below proves the removal.
            string assets = Path.Combine(Application.persistentDataPath, "AssetsData");
            Directory.CreateDirectory(assets);
            File.WriteAllText(Path.Combine(assets, "tips"), "stored bundle");
            // On a first run the attention and policy popups must both be accepted before the
            // title with its Repair button is shown.
            Assert.True(Frames.Until(() => On(UIScene.Id.PopupFirstAttention)));
            Assert.Null(Touchscreen.Tap("OkBt"));
            Assert.True(Frames.Until(() => On(UIScene.Id.PopupFirstPolicyConf)));
            Assert.Null(Touchscreen.Tap("OkBt"));
            Assert.True(Frames.Until(() => On(UIScene.Id.Splash)));

            Assert.Null(Touchscreen.Tap("Repair"));
            Assert.True(Frames.Until(() => On(UIScene.Id.PopupMessageQuestion)));
            Assert.Contains("キャッシュデータをクリアしますが", Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap("OkBt"));
            Assert.True(Frames.Until(() => On(UIScene.Id.PopupMessage)));
            Assert.Contains("リソース修復が完了しました。", Touchscreen.Screen());
            // GetFiles throws when the folder is missing, so this also requires the folder itself
            // to be kept while its files are gone.
            Assert.Empty(Directory.GetFiles(assets));
            Assert.Null(Touchscreen.Tap("OkBt"));
            // A count of one means the popup has closed and only the title is left on the stack.
            Assert.True(Frames.Until(() => On(UIScene.Id.Splash) && UISceneManager.Instance.currentScenes.Count == 1));
        }
    }
}
