// Stand-in for the UniWebView (v2) web view component: nothing is shown; it records the URL it was asked
// to load, its insets, colours and visibility, and raises OnLoadComplete (success) on a later frame.
using System.Collections.Generic;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

    public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);

    public event LoadCompleteDelegate OnLoadComplete;

    public event ReceivedMessageDelegate OnReceivedMessage;

    public string url;

    public UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets(0, 0, 0, 0);

    // What the view was asked: every URL loaded, whether it is shown, and its settings.
    public readonly List<string> LoadedUrls = new List<string>();
    public bool IsShown { get; private set; }
    public Color BackgroundColor { get; private set; }
    public bool HorizontalScrollBarShown { get; private set; }
    public bool VerticalScrollBarShown { get; private set; }

    int framesToLoad = -1;

    public void Load()
    {
        LoadedUrls.Add(url);
        framesToLoad = 1;
    }

    public void Show()
    {
        IsShown = true;
    }

    public void Hide()
    {
        IsShown = false;
    }

    public void SetBackgroundColor(Color color)
    {
        BackgroundColor = color;
    }

    public void SetHorizontalScrollBarShow(bool show)
    {
        HorizontalScrollBarShown = show;
    }

    public void SetVerticalScrollBarShow(bool show)
    {
        VerticalScrollBarShown = show;
    }

    void Update()
    {
        if (framesToLoad < 0)
        {
            return;
        }
        if (framesToLoad > 0)
        {
            framesToLoad--;
            return;
        }
        framesToLoad = -1;
        var handler = OnLoadComplete;
        if (handler != null)
        {
            handler(this, true, null);
        }
    }
}
