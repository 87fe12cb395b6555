// The scene helpers: what the first scene holds (the keyboard input manager, Growthbeat's manager, the quality
// that the saved settings choose) and how they and the screens behave when the scene is loaded again from the debug
// panel; then the rules of the key input, of the kit's level loader and batching helper, and of the text lookup.
using System;
using System.IO;
using System.Linq;
using CustomInput;
using Kit.Scene;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Shares the "EngineLoop" collection, so no test of another class in it runs alongside these.
    /// </summary>
    [Collection("EngineLoop")]
    public class SceneHelperTests : IDisposable
    {
        public void Dispose()
        {
            // The language test points lookups at a temporary folder; clearing the variable keeps
            // it from reaching later tests.
            Environment.SetEnvironmentVariable("GAME_RESOURCES_DIR", null);
            Start.Boot.Stop();
        }

        [Fact]
        public void FirstSceneHoldsItsHelpersAcrossAReload()
        {
            Player.BootDevice();
            Assert.Equal(UserLoginManager.Instance.setting.GraphicMode, QualitySettings.GetQualityLevel());
            InputManager keys = InputManager.Instance;
            // Key A is pressed and never released, so after one frame it is no longer "down" but
            // still held.
            keys.KeyDown(KeyCode.A);
            Assert.True(keys.GetKeyDown(KeyCode.A));
            EngineLoop.Frame();
            Assert.False(keys.GetKeyDown(KeyCode.A));
            Assert.True(keys.GetKeyPress(KeyCode.A));

            // The debug panel's cache delete loads the first scene again: Growthbeat's manager stays the one there was.
            var growthbeat = UnityEngine.Object.FindObjectOfType<GrowthbeatManager>();
            Assert.Null(Touchscreen.Tap("DebugButton"));
            Assert.Null(Touchscreen.Tap("DeleteCache"));
            // A new InputManager instance shows the scene was loaded again, not just the title
            // redrawn.
            Assert.True(Frames.Until(() => InputManager.Instance != keys && UISceneManager.Instance != null && Player.On(UIScene.Id.Splash)));
            Assert.Same(growthbeat, UnityEngine.Object.FindObjectOfType<GrowthbeatManager>());
            Assert.Single(UnityEngine.Object.FindObjectsOfType<GrowthbeatManager>());
            // The reloaded scene's input manager starts with no keys held, even though A was never
            // released.
            Assert.False(InputManager.Instance.GetKeyPress(KeyCode.A));
            // The new scene's screens show the error popup of an exception, not the old scene's.
            Assert.Null(Touchscreen.Tap("DebugButton"));
            Assert.Null(Touchscreen.Type("FakeUserId", "x"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupMessage)));
        }

        [Fact]
        public void KeySequencesMatchTheEndOfTheHistoryOnce()
        {
            EngineLoop.Reset();
            var keys = new GameObject("Keys").AddComponent<InputManager>();
            // The history keeps only the last three keys, so of X, A, B, C the first is dropped.
            keys.keyHistoryNumber = 3;
            foreach (KeyCode key in new[] { KeyCode.X, KeyCode.A, KeyCode.B, KeyCode.C })
            {
                keys.KeyDown(key);
                keys.KeyUp(key);
            }
            Assert.Equal(new[] { "A", "B", "C" }, keys.GetKeyDownHistory());
            // A sequence must match the end of the history without gaps; A then C skips B, so it
            // fails while B then C succeeds.
            Assert.False(keys.GetKeyMatch(new[] { KeyCode.A, KeyCode.C }));
            Assert.True(keys.GetKeyMatch(new[] { KeyCode.B, KeyCode.C }));
            // A match empties the history, so one typed sequence is matched once.
            Assert.Empty(keys.GetKeyDownHistory());
            // The name overload, given lower case, still matches in the same frame after the
            // history was emptied; after the next frame it no longer does.
            Assert.True(keys.GetKeyMatch(new[] { "b", "c" }));
            EngineLoop.Frame();
            Assert.False(keys.GetKeyMatch(new[] { KeyCode.B, KeyCode.C }));
            // A code past the last key is no key: ignored, as KeyCode.None is.
            int past = (int)Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>().Max() + 1;
            keys.KeyDown((KeyCode)past);
            // The code one past the largest KeyCode leaves the history empty.
            Assert.Empty(keys.GetKeyDownHistory());
        }

        [Fact]
        public void LevelLoaderDestroysItsListAfterTheLevelLoads()
        {
            EngineLoop.Reset();
            Start.Samples.Register();
            // Both objects carry DontDestroyOnLoad so that only the loader's list, not the load
            // itself, can remove the loading screen.
            var loading = new GameObject("Loading screen", typeof(DontDestroyOnLoad));
            var loader = new GameObject("Loader", typeof(DontDestroyOnLoad), typeof(LoadLevel)).GetComponent<LoadLevel>();
            var old = new GameObject("Old");
            // The null entry must be passed over without stopping the destruction of the rest.
            loader.ToDestroy = new[] { loading, null };
            loader.DestroyAfterLoadLevelAdditiveAsync("iTweenSample");
            // Right after the call the loading screen is still there: destruction waits until the
            // level has loaded.
            Assert.NotNull(loading);
            // A destroyed Unity object compares equal to null; the wait allows up to one second.
            Assert.True(EngineLoop.RunUntil(() => loading == null, 1f));
            Assert.NotNull(GameObject.Find("Moving Cube"));
            // "Old", not kept across loads, is gone, while the loader survives.
            Assert.True(old == null && loader != null);
        }

        [Fact]
        public void BatchingHelperTakesItsOwnMeshesNotANestedHelpers()
        {
            EngineLoop.Reset();
            var stage = new GameObject("Stage");
            // The stage is kept inactive while it is built, so both helpers' Awake runs only when
            // it is activated, after all children exist.
            stage.SetActive(false);
            GameObject Mesh(Transform parent, string name, bool withMesh)
            {
                var go = new GameObject(name);
                go.transform.SetParent(parent, false);
                go.AddComponent<MeshFilter>().sharedMesh = withMesh ? new Mesh() : null;
                return go;
            }
            GameObject rock = Mesh(stage.transform, "Rock", true), tree = Mesh(stage.transform, "Tree", true);
            Mesh(stage.transform, "Empty", false);
            var house = new GameObject("House");
            house.transform.SetParent(stage.transform, false);
            house.AddComponent<StaticBatchingHelper>();
            GameObject wall = Mesh(house.transform, "Wall", true);
            var helper = stage.AddComponent<StaticBatchingHelper>();
            stage.SetActive(true);
            // Empty is skipped for having no mesh, and Wall belongs to House's own helper, so the
            // stage helper holds only Rock and Tree.
            Assert.Equal(new[] { rock, tree }, helper.subMesh);
            Assert.Equal(new[] { wall }, house.GetComponent<StaticBatchingHelper>().subMesh);
            // Importing again adds no duplicates.
            helper.ImportAllChildrens();
            Assert.Equal(2, helper.subMesh.Count);
            tree.GetComponent<MeshFilter>().sharedMesh = null;
            // Combining drops Tree, whose mesh was removed after it was gathered.
            helper.CombineStaticMesh();
            Assert.Equal(new[] { rock }, helper.subMesh);
        }

        [Fact]
        public void TextsAreLookedUpInTheLanguagesFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "BASE", "I18N"));
            // The file holds its texts under a "data" object keyed by text id.
            File.WriteAllText(Path.Combine(folder, "BASE", "I18N", "English.json"), "{\"data\":{\"start\":\"Start\"}}");
            Environment.SetEnvironmentVariable("GAME_RESOURCES_DIR", folder);
            Assert.Equal("Start", I18N.Instance.Get("start", "English"));
            // A missing id comes back wrapped in dollar signs, e.g. "stop" gives "$stop$".
            Assert.Equal("$stop$", I18N.Instance.Get("stop", "English"));
            // A language with no file throws rather than falling back.
            Assert.Throws<UnityException>(() => I18N.Instance.Get("start", "French"));
        }
    }
}
