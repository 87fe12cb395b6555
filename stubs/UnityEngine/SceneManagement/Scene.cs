// Stand-in for Unity's UnityEngine.SceneManagement.Scene and LoadSceneMode: a handle on a scene that a
// registered builder made (see StandIn.Scenes).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }

    public struct Scene
    {
        internal readonly SceneManager.Loaded loaded;

        internal Scene(SceneManager.Loaded loaded)
        {
            this.loaded = loaded;
        }

        public string name
        {
            get { return loaded == null ? null : loaded.Name; }
        }

        public int buildIndex
        {
            get { return loaded == null ? -1 : StandIn.Scenes.IndexOf(loaded.Name); }
        }

        public bool isLoaded
        {
            get { return loaded != null && loaded.IsLoaded; }
        }

        public bool IsValid()
        {
            return loaded != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            // An invalid or unloaded scene gives an empty array in this stub, whereas Unity throws
            // an ArgumentException.
            return loaded == null || !loaded.IsLoaded ? new GameObject[0] : SceneManager.RootsOf(loaded).ToArray();
        }
    }
}
