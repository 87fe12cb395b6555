/*
 * Shows a news article in an embedded web view. RequestScene renders straight from the passed
 * NewsModel. OnBack and OnClose close the web view before leaving, and OnBack also reopens the
 * news list.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISceneNewsDetails: UIScene, IView<NewsModel>
{
	public RectTransform UniWebRect;
	UniWebViewManager.UniWebViewHelper webView = null;
	public Button BackBtn;

	// 画像取得通信 終了状態
	bool _LoadFinish;

	public override void Load (IModel data)
	{

	}

	public override void RequestScene(IModel data)
	{ 
		// data must be a NewsModel; otherwise the cast throws InvalidCastException.
		Display ((NewsModel)data);
	}

	public void Display(NewsModel data)
	{
		if (data.back == true) {
			BackBtn.gameObject.SetActive (true);
		} else {
			BackBtn.gameObject.SetActive (false);
		}

		// With an empty target or no rect assigned, no web view opens and OnWebLoadComplete is
		// never called from here.
		if(!System.String.IsNullOrEmpty(data.target) && UniWebRect != null) {
			string url = QuavoVio.APIManager.Instance.GetAWSURL (data.target);

			// 表示
			webView = UniWebViewManager.OpenUrl (url, UniWebRect, OnWebLoadComplete);

		}
	}

	public void OnWebLoadComplete (bool success)
	{
		// Load completion is reported whether or not the page loaded.
		OnLoadComplete ();
	}

	public void OnBack()
	{
		// Webを閉じる
		if (webView != null) {
			webView.Close ();		
			// webView is cleared after closing, so a second OnBack or OnClose skips the close.
			webView = null;		
		}

		UISceneManager.Instance.Back (true);
		UISceneManager.Instance.LocalTransition (UIScene.Id.News, null ,false,string.Empty);
	}

	public void OnClose()
	{
		if (webView != null) {
			webView.Close ();		
			webView = null;		
		}

		UISceneManager.Instance.Back (true);
	}

	public void CallBackEndTransition(UIScene s)
	{
		// コールバック不要
		UISceneManager.Instance.OnTransitionEnd.RemoveListener (CallBackEndTransition);

		// The listener was removed first, so each registration triggers only one news transition.
		UISceneManager.Instance.LocalTransition (UIScene.Id.News, null ,false,string.Empty);
	}
}
