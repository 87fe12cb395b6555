/*
 * Displays a web page inside a screen area using one shared helper and web view. OpenUrl gets or
 * creates the helper, configures the view, fits it to a RectTransform through edge insets, and
 * then loads the page. When loading ends, the helper shows the page or destroys itself, then
 * reports the result. Messages from the page can change the screen, open the system browser or
 * close the view. After a close, the next OpenUrl builds a fresh helper and view.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UniWebViewManager
{
    //---------------------------------------------------------------
    // PUBLIC
    //---------------------------------------------------------------

    public class UniWebViewHelper : MonoBehaviour
    {
        private UniWebView webView;
        public UniWebView view {
            get {
                return this.webView;
            }
            set {
                this.webView = value;
                // The events are wired in this setter, so load results and page messages reach
                // this helper only for a view assigned here.
                this.webView.OnReceivedMessage += this.OnReceivedMessage;
                this.webView.OnLoadComplete += this.OnLoadComplete;
            }
        }

        public Action<bool> CompleteCallBack;

	    public void ChangeEdgeInsets( RectTransform attach )
	    {
		    if (webView == null) {
			    return;
		    }
		    webView.insets = GetEdgeInsets (attach);
	    }

	    /// <summary>
	    /// Uses the camera of the nearest ScreenSpaceCamera canvas at or above the rect; otherwise
	    /// it uses the root canvas's camera or Camera.main. Left and right insets both come from
	    /// the rect's left edge.
	    /// </summary>
	    private static UniWebViewEdgeInsets GetEdgeInsets(RectTransform rt)
	    {
		    Canvas parent = rt.root.GetComponent<Canvas>();
		    if (parent == null) {
			    parent = rt.root.GetComponentInChildren<Canvas>();
		    }

		    Transform ct = rt.transform;
		    while (ct != null) {
			    Canvas c = ct.GetComponent<Canvas>();
			    if (c != null && c.renderMode == RenderMode.ScreenSpaceCamera) {
				    parent = c;
				    break;
			    }
			    ct = ct.parent;
		    }
		    Camera camera = parent.worldCamera;
		    if (camera == null) {
			    camera = Camera.main;
		    }
		    Vector3[] worldCorner = new Vector3[4];
		    rt.GetWorldCorners (worldCorner);
		    Vector3 minPosition = camera.WorldToViewportPoint (worldCorner [0]);
		    Vector3 maxPosition = camera.WorldToViewportPoint (worldCorner [2]);
		    float screenHeight = global::UniWebViewHelper.screenHeight;
		    float screenWidth = global::UniWebViewHelper.screenWidth;
		    // For example, rect.x 0, pixel width 1080 and left viewport x 0.1 give 54.
		    int minX = (int)(screenWidth * camera.rect.x + camera.pixelRect.width * minPosition.x * 0.5f);
		    int maxX = minX;
		    // For example, screen height 1920 and top viewport y 0.9 give 1920 - 1728 = 192.
		    int minY = (int)(screenHeight - Mathf.RoundToInt (screenHeight * maxPosition.y));
		    // For example, bottom viewport y 0.1 at height 1920 gives 192.
		    int maxY = Mathf.RoundToInt (minPosition.y * screenHeight);
		    int bottom = minX;
		    int right = maxX;
		    UniWebViewEdgeInsets insets = new UniWebViewEdgeInsets (minY, bottom, maxY, right);
		    return insets;
	    }

        public void Close()
        {
            Destroy (gameObject);
        }

        public void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
        {
            if (success)
            {
                webView.Show();
            }
            else
            {
                Debug.Log("webview error : " + errorMessage);
                // On failure, destruction is queued before the callback runs, so the callback
                // receives false for an instance that is closing.
                Close();
            }

            if ( CompleteCallBack != null )
            {
                CompleteCallBack( success );
            }
        }

        public void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
        {
            switch (message.path) {
            case "move":
                Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton ();
                // The "id" argument becomes a UIScene.Id and is passed with "col" to the
                // transition; the page then closes.
                int id = Convert.ToInt32 (message.args ["id"]);
                UISceneManager.Instance.Transition ((UIScene.Id)id, null, true, message.args ["col"]);
                Close ();
                break;
            case "browser":
                string url = message.args ["url"];
                // Only absolute http or https URLs are handed to the system browser; any other URL
                // is ignored.
                if (IsBrowserUrl (url)) {
                    Application.OpenURL (url);
                }
                break;
            case "close":
                Close ();
                break;
            default:
                break;
            }
        }

        private static bool IsBrowserUrl(string url)
        {
            Uri uri;
            return Uri.TryCreate (url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        void OnDestroy()
        {
            if (webView == null) {
                return;
            }
            Destroy (webView.gameObject);
        }

        void OnApplicationPause( bool status )
        {
            if( status )
            {
                webView.Hide();
            }
            else
            {
                webView.Show();
            }
        }
    }

    //---------------------------------------------------------------
    // PRIVATE
    //---------------------------------------------------------------
    private static UniWebViewHelper helper;

    /// <summary>
    /// Unity's null check treats a destroyed helper as null, so a closed page is rebuilt on the
    /// next call.
    /// </summary>
    private static UniWebViewHelper GetWebViewHelper()
    {
        if (helper == null)
        {
            var obj = new GameObject("UniWebView");
            helper = obj.AddComponent<UniWebViewHelper>();
            helper.view = obj.AddComponent<UniWebView>();
        }

        return helper;
    }

	public static UniWebViewHelper OpenUrl( string url, UnityEngine.RectTransform attach, Action<bool> CompleteCallBack = null )
    {
		UniWebViewHelper instance = UniWebViewManager.GetWebViewHelper ();
        instance.view.url = url;
        instance.view.SetBackgroundColor(new Color(1, 1, 1, 0));
        instance.view.SetHorizontalScrollBarShow(false);
        instance.view.SetVerticalScrollBarShow(true);
		instance.ChangeEdgeInsets( attach );
        instance.view.Load();
        // This replaces any earlier callback, so only the latest caller is notified.
        instance.CompleteCallBack = CompleteCallBack;

		return instance;
    }
}
