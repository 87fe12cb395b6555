// Stand-in for Unity's UnityEngine.AssetBundle: a bundle here is a zip archive of named assets. An entry
// named x.txt / x.bytes / x.json, or any entry asked as a TextAsset, gives a TextAsset with its bytes; an
// entry asked as a GameObject (or untyped) gives the prefab registered under its name (StandIn.Prefabs),
// else a blank object; other types give a blank placeholder named after the entry.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        private AssetBundle()
        {
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            // Loading the same file twice gives two separate bundles here; Unity refuses to load a
            // bundle while another with the same content is loaded, logs an error and returns
            // null.
            return Read(File.ReadAllBytes(path), path);
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundleCreateRequest request = new AssetBundleCreateRequest();
            NextFrame.Run(() => request.Finish(LoadFromFile(path)));
            return request;
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            return Read(binary, "memory");
        }

        private static AssetBundle Read(byte[] binary, string source)
        {
            AssetBundle bundle = new AssetBundle();
            try
            {
                using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        if (entry.FullName.EndsWith("/"))
                        {
                            continue;
                        }
                        using (Stream stream = entry.Open())
                        {
                            MemoryStream copy = new MemoryStream();
                            stream.CopyTo(copy);
                            bundle.entries[entry.FullName] = copy.ToArray();
                        }
                    }
                }
            }
            catch (Exception)
            {
                Debug.LogError("Failed to read data for the AssetBundle '" + source + "'.");
                return null;
            }
            bundle.name = Placeholders.NameOf(source);
            return bundle;
        }

        private string Find(string name)
        {
            if (entries == null || name == null)
            {
                return null;
            }
            if (entries.ContainsKey(name))
            {
                return name;
            }
            string shortName = Placeholders.NameOf(name);
            foreach (string key in entries.Keys)
            {
                if (string.Equals(Placeholders.NameOf(key), name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Placeholders.NameOf(key), shortName, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileName(key), name, StringComparison.OrdinalIgnoreCase))
                {
                    return key;
                }
            }
            return null;
        }

        public bool Contains(string name)
        {
            return Find(name) != null;
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return LoadAsset(name, typeof(T)) as T;
        }

        public Object LoadAsset(string name, Type type)
        {
            string key = Find(name);
            if (key == null)
            {
                return null;
            }
            string cacheKey = key + "|" + type.FullName;
            Object asset;
            if (loaded.TryGetValue(cacheKey, out asset) && asset != null)
            {
                return asset;
            }
            asset = Make(key, type);
            loaded[cacheKey] = asset;
            return asset;
        }

        private Object Make(string key, Type type)
        {
            string ext = Path.GetExtension(key).ToLowerInvariant();
            bool textEntry = ext == ".txt" || ext == ".bytes" || ext == ".json";
            string name = Placeholders.NameOf(key);
            if (type == typeof(TextAsset) || (type == typeof(Object) && textEntry))
            {
                return Prefabs.MakeTextAsset(entries[key], name);
            }
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                GameObject prefab = Prefabs.Get(key) ?? Prefabs.Get(name);
                return prefab != null ? prefab : Placeholders.Create(typeof(GameObject), name);
            }
            // A component type gives null here, because Placeholders.Create returns null for any
            // Component, whereas Unity returns that component from the root of the prefab stored
            // in the bundle.
            return Placeholders.Create(type, name);
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            return LoadAssetAsync(name, typeof(Object));
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest request = new AssetBundleRequest();
            NextFrame.Run(() => request.Finish(entries == null ? null : LoadAsset(name, type)));
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in loaded.Values.Where(a => a != null))
                {
                    Destroy(asset);
                }
            }
            loaded.Clear();
            entries = null;
        }
    }

    // Stand-in for Unity's UnityEngine.AssetBundleCreateRequest: finishes on a later frame with the bundle.
    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; private set; }

        internal void Finish(AssetBundle bundle)
        {
            assetBundle = bundle;
            SetDone();
        }
    }

    // Stand-in for Unity's UnityEngine.AssetBundleRequest: finishes on a later frame with the asset.
    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; private set; }

        internal void Finish(Object loadedAsset)
        {
            asset = loadedAsset;
            SetDone();
        }
    }

    // Stand-in for Unity's UnityEngine.AssetBundleManifest: only declared by the game, never read.
    public class AssetBundleManifest : Object
    {
    }

    // Stand-in for Unity's UnityEngine.Caching: keeps the settings; nothing is cached.
    public static class Caching
    {
        public static int expirationDelay { get; set; }
    }
}
