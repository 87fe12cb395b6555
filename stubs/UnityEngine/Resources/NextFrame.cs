// Stand-in plumbing: runs queued work at the start of the next frame (EngineLoop.BeforeUpdate), so that
// asynchronous loads and requests finish on a later frame as they do in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class NextFrame
    {
        private static List<Func<bool>> pending = new List<Func<bool>>();

        /// <summary>Runs the action at the start of the next frame.</summary>
        public static void Run(Action action)
        {
            Poll(() =>
            {
                action();
                return true;
            });
        }

        /// <summary>Calls the check at the start of each frame from the next on, until it answers true.</summary>
        public static void Poll(Func<bool> check)
        {
            pending.Add(check);
            EngineLoop.BeforeUpdate -= Tick;
            EngineLoop.BeforeUpdate += Tick;
        }

        private static void Tick()
        {
            List<Func<bool>> now = pending;
            pending = new List<Func<bool>>();
            foreach (Func<bool> check in now)
            {
                bool finished = true;
                try
                {
                    finished = check();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                if (!finished)
                {
                    pending.Add(check);
                }
            }
        }
    }
}
