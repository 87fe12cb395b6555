using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;

namespace Start
{
    /// <summary>
    /// The host's part: boots the game (Boot), then runs frames paced to real time and, between frames, the
    /// touchscreen and screen commands read from standard input (Commands). Ends on "quit", at the end of
    /// the input, or when the game quits.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var input = new BlockingCollection<string>();
            var reader = new Thread(() => {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    input.Add(line);
                }
                input.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            bool quit = false;
            Application.quitting += () => quit = true;
            Boot.Run(args.Length > 0 ? args[0] : Boot.FirstScene);
            while (!quit)
            {
                string line;
                if (input.TryTake(out line))
                {
                    string output = Commands.Run(line, out quit);
                    if (output != null)
                    {
                        Console.Out.WriteLine(output);
                        Console.Out.Flush();
                    }
                    continue;
                }
                if (input.IsCompleted)
                {
                    break;
                }
                Commands.Run(EngineLoop.Step);
            }
            Boot.Stop();
            return 0;
        }
    }
}
