using System.Collections.Generic;
using ELMERIA.Util;

namespace MelnoZa
{
    /// <summary>
    /// The movements that the battle waits for before its next step. An ObjectSupporter adds its
    /// position and rotation timers with SetSync; their owners update them. SyncCheck drops the
    /// timers that have ended and is true once none is left running.
    /// </summary>
    public static class SyncStack
    {
        private static readonly List<DeltaTimer> timers = new List<DeltaTimer>();

        public static void Add(DeltaTimer timer)
        {
            if (timer != null && !timers.Contains(timer))
            {
                timers.Add(timer);
            }
        }

        public static bool SyncCheck()
        {
            timers.RemoveAll(timer => timer.IsEnd());
            return timers.Count == 0;
        }
    }
}
