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
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                EngineLoop.Frame();
                Thread.Sleep(2);
            }
            return true;
        }
    }
}
