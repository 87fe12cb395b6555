// Runs the engine's frames paced to real time, as the start does, for jobs that wait on the network.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine.StandIn;

namespace Game.Tests
{
    public static class Frames
    {
        /// <summary>Runs frames until the condition holds or the real-time limit passes; says whether it held.</summary>
        public static bool Until(Func<bool> condition, double seconds = 20)
        {
            var clock = Stopwatch.StartNew();
            double next = 0;
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                EngineLoop.Frame();
                // A frame's step of game time is let pass in real time, so the game's own time-outs of the
                // network are as long as the server's real answers.
                next += EngineLoop.Step;
                int sleep = (int)((next - clock.Elapsed.TotalSeconds) * 1000);
                Thread.Sleep(Math.Max(sleep, 1));
            }
            return true;
        }
    }
}
