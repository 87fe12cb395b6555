// Stand-in registry for scenes, which are engine content and are not written: the start registers a
// builder per scene name (build index = order of registration); SceneManager's loads run it. After a
// build, the serialized references of the game's components in the new root objects are filled blank
// (Prefabs.FillBlankReferences). A builder that makes its roots with Scenes.NewRoot gets them woken
// (Awake, OnEnable) only after the build and the filling, as Unity wakes a loaded scene's objects;
// objects made with plain `new GameObject` wake at once.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Scenes
    {
        private static readonly List<string> names = new List<string>();
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        /// <summary>Registers the builder of a scene; it makes the scene's objects.</summary>
        public static void Register(string sceneName, Action build)
        {
            if (!builders.ContainsKey(sceneName))
            {
                names.Add(sceneName);
            }
            builders[sceneName] = build;
        }

        internal static int IndexOf(string sceneName)
        {
            return names.IndexOf(sceneName);
        }

        internal static string NameAt(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < names.Count ? names[buildIndex] : null;
        }

        internal static bool IsRegistered(string sceneName)
        {
            return sceneName != null && builders.ContainsKey(sceneName);
        }

        private static GameObject staging;

        /// <summary>
        /// For a builder: a new root object of the scene being built, kept asleep until the whole scene is
        /// built and its references filled.
        /// </summary>
        public static GameObject NewRoot(string name)
        {
            if (staging == null)
            {
                staging = new GameObject("__staging");
                staging.SetActive(false);
            }
            GameObject go = new GameObject(name);
            go.transform.SetParent(staging.transform, false);
            return go;
        }

        /// <summary>Runs the builder and returns the root objects it made.</summary>
        internal static List<GameObject> Build(string sceneName)
        {
            HashSet<GameObject> before = new HashSet<GameObject>(SceneRoots.All());
            builders[sceneName]();
            List<GameObject> made = new List<GameObject>();
            if (staging != null)
            {
                GameObject holder = staging;
                staging = null;
                List<GameObject> staged = new List<GameObject>();
                foreach (Transform child in holder.transform)
                {
                    staged.Add(child.gameObject);
                }
                foreach (GameObject root in staged)
                {
                    Prefabs.FillBlankReferences(root);
                }
                foreach (GameObject root in staged)
                {
                    root.transform.SetParent(null, false);
                }
                Object.DestroyImmediate(holder);
                made.AddRange(staged);
                before.UnionWith(staged);
            }
            foreach (GameObject root in SceneRoots.All().Where(go => !before.Contains(go)).ToList())
            {
                Prefabs.FillBlankReferences(root);
                made.Add(root);
            }
            return made;
        }
    }

    /// <summary>The root objects of the loaded scenes (all alive roots not kept by DontDestroyOnLoad).</summary>
    internal static class SceneRoots
    {
        public static IEnumerable<GameObject> All()
        {
            return GameObject.All
                .Where(go => !go.isDestroyed && !go.dontDestroyOnLoad && go.transform.parent == null)
                .ToList();
        }
    }
}
