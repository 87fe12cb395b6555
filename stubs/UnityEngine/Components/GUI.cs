// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUILayoutOption, ScaleMode): the calls are
// accepted and nothing is drawn; a button is never pressed and a field keeps the text it was given.
namespace UnityEngine
{
    public enum ScaleMode
    {
        StretchToFill = 0,
        ScaleAndCrop = 1,
        ScaleToFit = 2,
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUI
    {
        public static Color color = Color.white;

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend)
        {
        }
    }

    public static class GUILayout
    {
        /// <summary>
        /// Every layout option method hands back this one shared object and drops its argument,
        /// whereas Unity's options carry the width, height or flag they were given.
        /// </summary>
        private static readonly GUILayoutOption option = new GUILayoutOption();

        public static GUILayoutOption Width(float width)
        {
            return option;
        }

        public static GUILayoutOption Height(float height)
        {
            return option;
        }

        public static GUILayoutOption MaxHeight(float maxHeight)
        {
            return option;
        }

        public static GUILayoutOption ExpandWidth(bool expand)
        {
            return option;
        }

        public static GUILayoutOption ExpandHeight(bool expand)
        {
            return option;
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
        }

        public static void Box(string text, params GUILayoutOption[] options)
        {
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return false;
        }

        public static string TextField(string text, params GUILayoutOption[] options)
        {
            return text;
        }

        public static string TextArea(string text, params GUILayoutOption[] options)
        {
            return text;
        }

        public static void Space(float pixels)
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        /// <summary>
        /// The scroll position comes back unchanged, where Unity returns it moved by the user's
        /// scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }
    }
}
