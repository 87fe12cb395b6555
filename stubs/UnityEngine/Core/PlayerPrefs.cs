// Stand-in for Unity's UnityEngine.PlayerPrefs: int, float and string values by key, kept in
// playerprefs.json under GAME_DATA_DIR; every change is written at once, so they survive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        /// <summary>
        /// The lock lets any thread read and write these values; in Unity, PlayerPrefs may be
        /// called only from the main thread.
        /// </summary>
        static readonly object gate = new object();
        static Store store;

        static string FilePath
        {
            get { return Path.Combine(Application.DataRoot, "playerprefs.json"); }
        }

        static Store Data
        {
            get
            {
                if (store == null)
                {
                    string path = FilePath;
                    store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : null;
                    if (store == null)
                    {
                        store = new Store();
                    }
                }
                return store;
            }
        }

        // Forgets the values in memory; they are read again from the file (a restart).
        internal static void Reload()
        {
            lock (gate)
            {
                store = null;
            }
        }

        static void Write()
        {
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string tmp = path + ".tmp";
            File.WriteAllText(tmp, JsonConvert.SerializeObject(Data));
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            File.Move(tmp, path);
        }

        static void Remove(Store s, string key)
        {
            s.ints.Remove(key);
            s.floats.Remove(key);
            s.strings.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            lock (gate)
            {
                Remove(Data, key);
                Data.ints[key] = value;
                Write();
            }
        }

        public static void SetFloat(string key, float value)
        {
            lock (gate)
            {
                Remove(Data, key);
                Data.floats[key] = value;
                Write();
            }
        }

        public static void SetString(string key, string value)
        {
            lock (gate)
            {
                Remove(Data, key);
                Data.strings[key] = value ?? "";
                Write();
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            lock (gate)
            {
                int v;
                return Data.ints.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            lock (gate)
            {
                float v;
                return Data.floats.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (gate)
            {
                string v;
                return Data.strings.TryGetValue(key, out v) ? v : defaultValue;
            }
        }

        public static bool HasKey(string key)
        {
            lock (gate)
            {
                Store s = Data;
                return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                Remove(Data, key);
                Write();
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                store = new Store();
                Write();
            }
        }

        public static void Save()
        {
            lock (gate)
            {
                Write();
            }
        }
    }
}
