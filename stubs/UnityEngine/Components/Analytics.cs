// Stand-in for Unity's UnityEngine.Analytics: the game only imports the namespace; nothing is sent.
namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static bool enabled;
    }
}
