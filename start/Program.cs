using System;

namespace Start
{
    /// <summary>The host's part: builds the first scene and runs frames (filled in by the start issue).</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("start: the first scene is not built yet");
            return 0;
        }
    }
}
