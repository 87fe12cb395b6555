// Stand-in for Unity's UnityEngine.Resources. A path registered with StandIn.Prefabs gives the built
// prefab. A text asset is a plain file: Resources.Load("a/b") reads "a/b.<any extension>" (or "a/b") under
// the folder that the environment variable GAME_RESOURCES_DIR names, by default "Resources/" beside the
// executable. Any other asked asset type (Sprite, Texture2D, AudioClip, Material, Font, ...) gives a blank
// placeholder named after the path. A path with nothing behind it, asked untyped, as a GameObject or as a
// TextAsset, gives null as in Unity.
using System;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        private static string Folder
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources") : dir;
            }
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            GameObject prefab = Prefabs.Get(path);
            if (prefab != null)
            {
                if (type.IsAssignableFrom(typeof(GameObject)))
                {
                    return prefab;
                }
                if (typeof(Component).IsAssignableFrom(type))
                {
                    return prefab.GetComponent(type);
                }
            }
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                string file = FindFile(path);
                return file == null ? null : Prefabs.MakeTextAsset(File.ReadAllBytes(file), Placeholders.NameOf(path));
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                return null;
            }
            return Placeholders.Create(type, path);
        }

        private static string FindFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            string full = Path.Combine(Folder, path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string name = Path.GetFileName(full);
            return Directory.GetFiles(dir)
                .Where(f => Path.GetFileName(f) == name || Path.GetFileNameWithoutExtension(f) == name)
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            UnloadOperation operation = new UnloadOperation();
            NextFrame.Run(operation.Finish);
            return operation;
        }

        private sealed class UnloadOperation : AsyncOperation
        {
            public void Finish()
            {
                SetDone();
            }
        }
    }
}
