// Stand-in for Unity's UnityEngine.Profiler memory figures, read from the .NET runtime.
namespace UnityEngine
{
    public static class Profiler
    {
        private static uint Clamp(long bytes)
        {
            return bytes > uint.MaxValue ? uint.MaxValue : (uint)bytes;
        }

        public static uint GetMonoUsedSize()
        {
            return Clamp(System.GC.GetTotalMemory(false));
        }

        /// <summary>
        /// Gives the used size again, where Unity reports the whole reserved heap.
        /// </summary>
        public static uint GetMonoHeapSize()
        {
            return Clamp(System.GC.GetTotalMemory(false));
        }

        public static uint GetTotalAllocatedMemory()
        {
            return Clamp(System.GC.GetTotalMemory(false));
        }

        public static uint GetTotalReservedMemory()
        {
            return Clamp(System.Diagnostics.Process.GetCurrentProcess().WorkingSet64);
        }
    }
}
