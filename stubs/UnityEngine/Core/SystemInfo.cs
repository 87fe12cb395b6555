// Stand-in for Unity's UnityEngine.SystemInfo: a device id made once and kept under GAME_DATA_DIR.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Path.Combine(Application.DataRoot, "device-id");
                if (File.Exists(path))
                {
                    string id = File.ReadAllText(path).Trim();
                    if (id.Length > 0)
                    {
                        return id;
                    }
                }
                // A random GUID serves as the id here, so removing the file yields a new one;
                // Unity takes the value from the device or platform.
                string made = Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(Application.DataRoot);
                File.WriteAllText(path, made);
                return made;
            }
        }
    }
}
