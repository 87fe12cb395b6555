// Stand-in for Unity's UnityEngine.Canvas and its RenderMode: keeps the settings the code reads back; nothing
// is drawn.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }

        // Nothing is laid out or drawn, so there is nothing to bring up to date.
        public static void ForceUpdateCanvases()
        {
        }
    }
}
