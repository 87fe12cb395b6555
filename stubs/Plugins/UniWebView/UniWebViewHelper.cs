// Stand-in for UniWebView's UniWebViewHelper: the screen size in points, here the engine's screen size.
using UnityEngine;

public class UniWebViewHelper
{
    public static int screenHeight
    {
        get { return Screen.height; }
    }

    public static int screenWidth
    {
        get { return Screen.width; }
    }
}
