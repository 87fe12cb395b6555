// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: a load runs the builder registered for
// the scene's name (StandIn.Scenes) at the start of the next frame, as Unity loads a scene on the next
// frame; a single-mode load first destroys every object not kept by DontDestroyOnLoad. An unregistered
// name logs Unity's error. Objects made later belong to the active scene, as in Unity.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal sealed class Loaded
        {
            public string Name;
            public bool IsLoaded = true;
            public HashSet<GameObject> Roots = new HashSet<GameObject>();
        }

        private static readonly List<Loaded> loadedScenes = new List<Loaded>();
        private static Loaded active;

        public static Scene GetActiveScene()
        {
            if (active == null)
            {
                active = new Loaded { Name = string.Empty };
                loadedScenes.Add(active);
            }
            return new Scene(active);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            string sceneName = Scenes.NameAt(sceneBuildIndex);
            if (sceneName == null)
            {
                Debug.LogError("Cannot load scene: Invalid scene index (" + sceneBuildIndex + ").");
                return;
            }
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (Known(sceneName))
            {
                NextFrame.Run(() => Load(sceneName, mode));
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Known(sceneName))
            {
                return null;
            }
            SceneLoadOperation operation = new SceneLoadOperation();
            NextFrame.Poll(() =>
            {
                if (!operation.allowSceneActivation)
                {
                    return false;
                }
                Load(sceneName, mode);
                operation.Finish();
                return true;
            });
            return operation;
        }

        /// <summary>The old synchronous unload: destroys the scene's objects; false when it is not loaded.</summary>
        public static bool UnloadScene(string sceneName)
        {
            Loaded scene = loadedScenes.FirstOrDefault(s => s.Name == sceneName);
            if (scene == null)
            {
                return false;
            }
            foreach (GameObject root in RootsOf(scene).ToList())
            {
                Object.Destroy(root);
            }
            scene.IsLoaded = false;
            loadedScenes.Remove(scene);
            if (active == scene)
            {
                active = loadedScenes.FirstOrDefault();
            }
            return true;
        }

        private static bool Known(string sceneName)
        {
            if (Scenes.IsRegistered(sceneName))
            {
                return true;
            }
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
            return false;
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                EngineLoop.DestroyNonPersistent();
                foreach (Loaded old in loadedScenes)
                {
                    old.IsLoaded = false;
                }
                loadedScenes.Clear();
                active = null;
            }
            Loaded scene = new Loaded { Name = sceneName };
            loadedScenes.Add(scene);
            if (active == null)
            {
                active = scene;
            }
            foreach (GameObject root in Scenes.Build(sceneName))
            {
                scene.Roots.Add(root);
            }
        }

        /// <summary>
        /// A scene's root objects: those its build made, and for the active scene also every other root
        /// that no loaded scene claims (objects made at run time).
        /// </summary>
        internal static IEnumerable<GameObject> RootsOf(Loaded scene)
        {
            foreach (GameObject root in SceneRoots.All())
            {
                if (scene.Roots.Contains(root))
                {
                    yield return root;
                }
                else if (scene == active && !loadedScenes.Any(s => s.Roots.Contains(root)))
                {
                    yield return root;
                }
            }
        }

        private sealed class SceneLoadOperation : AsyncOperation
        {
            public void Finish()
            {
                SetDone();
            }
        }
    }
}
