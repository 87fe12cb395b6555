// Stand-in for Unity's GUIUtility: the system clipboard is a kept string.
namespace UnityEngine
{
    public static class GUIUtility
    {
        public static string systemCopyBuffer = "";
    }
}
