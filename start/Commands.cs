using System;
using System.Diagnostics;
using System.Threading;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine.StandIn;

namespace Start
{
    /// <summary>
    /// The touchscreen and the screen: one command a line, run between frames.
    /// tap | tap PATH | hold PATH | swipe PATH left|right|up|down | type PATH TEXT | screen | wait SECONDS | quit
    /// </summary>
    public static class Commands
    {
        /// <summary>Runs one command; gives what it prints (null for nothing), and sets quit for "quit".</summary>
        public static string Run(string line, out bool quit)
        {
            quit = false;
            string[] words = (line ?? string.Empty).Trim().Split(new[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words[0])
            {
                case "":
                    return null;
                case "tap":
                    return rest.Length == 0 ? Touchscreen.Tap() : Touchscreen.Tap(rest);
                case "hold":
                    return Touchscreen.Hold(rest);
                case "swipe":
                    int cut = rest.LastIndexOf(' ');
                    return cut < 0 ? "swipe PATH left|right|up|down" : Touchscreen.Swipe(rest.Substring(0, cut), rest.Substring(cut + 1));
                case "type":
                    string[] parts = rest.Split(new[] { ' ' }, 2);
                    return Touchscreen.Type(parts[0], parts.Length > 1 ? parts[1] : string.Empty);
                case "screen":
                    return Screen();
                case "wait":
                    float seconds;
                    if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        return "wait SECONDS";
                    }
                    Run(seconds);
                    return null;
                case "quit":
                    quit = true;
                    return null;
                default:
                    return "unknown command: " + words[0];
            }
        }

        /// <summary>Runs frames paced to real time for the given seconds.</summary>
        public static void Run(double seconds)
        {
            var clock = Stopwatch.StartNew();
            double next = 0;
            while (next < seconds)
            {
                EngineLoop.Frame();
                next += EngineLoop.Step;
                int sleep = (int)((next - clock.Elapsed.TotalSeconds) * 1000);
                if (sleep > 0)
                {
                    Thread.Sleep(sleep);
                }
            }
        }

        /// <summary>Each active object's text with its path, then the screens on the scene stack, top first, and any shown over them.</summary>
        public static string Screen()
        {
            var text = new StringBuilder(Touchscreen.Screen());
            UISceneManager manager = UISceneManager.Instance;
            if (manager != null && manager.currentScenes != null)
            {
                text.AppendLine("screens: " + string.Join(", ", manager.currentScenes.Select(id => id.ToString()).ToArray()));
                // A screen shown over the others without joining the stack (the connecting overlay).
                string[] over = manager.GetComponentsInChildren<UIScene>().Where(s => s.transform.parent == manager.transform && !manager.currentScenes.Contains(s.id))
                    .Select(s => s.id.ToString()).ToArray();
                if (over.Length > 0)
                {
                    text.AppendLine("over them: " + string.Join(", ", over));
                }
            }
            // The tutorial's screens have their own manager and stack.
            Tutorial.TutorialUISceneManager tutorial = Tutorial.TutorialUISceneManager.instance;
            if (tutorial != null && tutorial.currentScenes != null)
            {
                text.AppendLine("tutorial screens: " + string.Join(", ", tutorial.currentScenes.Select(s => s.id.ToString()).ToArray()));
            }
            return text.ToString();
        }
    }
}
