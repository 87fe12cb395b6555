// Stand-in for Unity's UnityEngine.Application: an Android player whose data folders lie under the folder
// that GAME_DATA_DIR names (default playerdata/ in the working folder); URLs opened are recorded.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static event LogCallback logMessageReceivedThreaded;

        // Every URL the game asked to open, in order.
        internal static readonly List<string> OpenedUrls = new List<string>();

        public static event Action quitting;

        // The thread that runs the frames; logMessageReceived is raised on it only, as in Unity.
        internal static System.Threading.Thread MainThread;

        [ThreadStatic]
        static bool raising;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (raising)
            {
                return;
            }
            raising = true;
            try
            {
                LogCallback threaded = logMessageReceivedThreaded;
                if (threaded != null)
                {
                    threaded(condition, stackTrace, type);
                }
                LogCallback handler = logMessageReceived;
                if (handler != null && (MainThread == null || MainThread == System.Threading.Thread.CurrentThread))
                {
                    handler(condition, stackTrace, type);
                }
            }
            catch (Exception e)
            {
                // Like Unity, an exception in a log handler is reported and does not reach the code that logged.
                Console.Error.WriteLine("[Exception in a log handler] " + e);
            }
            finally
            {
                raising = false;
            }
        }

        // The root of every data folder: GAME_DATA_DIR, else playerdata/ in the working folder.
        internal static string DataRoot
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = "playerdata";
                }
                return Path.GetFullPath(dir);
            }
        }

        static string Folder(string name)
        {
            string path = Path.Combine(DataRoot, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static string persistentDataPath
        {
            get { return Folder("files"); }
        }

        public static string temporaryCachePath
        {
            get { return Folder("cache"); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(DataRoot, "StreamingAssets"); }
        }

        public static string dataPath
        {
            get { return Path.Combine(DataRoot, "data"); }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static string version
        {
            get { return "1.0.0"; }
        }

        public static string identifier
        {
            get { return "com.example.game"; }
        }

        public static int targetFrameRate { get; set; }

        public static bool runInBackground { get; set; }

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.Japanese; }
        }

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }

        internal static bool QuitRequested;

        public static void Quit()
        {
            QuitRequested = true;
            PlayerPrefs.Save();
            Action handler = quitting;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
