/*
 * Shows a raid event's banner, dates and description page from a loaded model. The banner is
 * requested through AssetBundleManager with a callback that assigns it to logo. The date texts
 * come from term_master, and the description page is chosen by event phase and shown in a web view
 * that OnDisable closes.
 */
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;
using AW_GameTimeManager;
using QuavoVio;

using System;
public class RaidEventDetailView : MonoBehaviour  ,IView<RaidEventDetailModel>
{
    private RaidEventDetailModel data_;

    //オブジェクト↓
	public Image logo;
    public Text  start_date;
    public Text  close_date;				//mm/dd
    public Text  close_date_time;

    public RectTransform UniWebRect;
    private UniWebViewManager.UniWebViewHelper webView;

	void OnDisable()
	{
		if (webView != null)
		{
			webView.Close();
			webView = null;
		}
	}

	public void Display (RaidEventDetailModel data)
    {
        data_ = data;

		// For masters_id 7 the id is eventraidid_7. That gives bundle eventraid/eventraidid_7/
		// with child banner when LoadingDataResources is true, or bundle eventraidid_7 otherwise.
		string bunus_id = string.Format("eventraidid_{0}",data.term_master.masters_id);
		
		ChildrenAssetLoader loader = new ChildrenAssetLoader ();

		if (AssetBundleManager.LoadingDataResources == true) {
			loader.parentName = "eventraid/"+bunus_id+"/";
			loader.childrenName = "banner";
		} else {
			loader.parentName = bunus_id;
			loader.childrenName = "banner";
		}

		// 読み込み先設定
		loader.LoadCompCallbackSprite = (( Sprite asset ) =>
		{
			logo.sprite = asset; 
		});
		//ロード
		AssetBundleManager.Instance.LoadAssetStorage (loader); 
		
		start_date.text = ToDatePattern (data.term_master.event_open_date);
		close_date.text = ToShortDatePattern(data.term_master.event_close_date);
		close_date_time.text = ToShortTimePattern(data.term_master.event_close_date);

		// The suffix is _a when EventStartCheck is false for the open date, _c when it and
		// EventEndCheck are both true, and _b otherwise.
		if (!string.IsNullOrEmpty (data.raid_master.description_text) && UniWebRect != null)
		{
			string path = string.Format("event/html/{0}_b.html", data.raid_master.description_text);

			if (GameTimeManager.Instance.EventStartCheck(data.term_master.event_open_date) == true)
			{
				if (GameTimeManager.Instance.EventEndCheck(data.term_master.event_close_date) == true)
				{
					path = string.Format("event/html/{0}_c.html", data.raid_master.description_text);
				}
				else
				{
					path = string.Format("event/html/{0}_b.html", data.raid_master.description_text);
				}
			}
			else
			{
				path = string.Format("event/html/{0}_a.html", data.raid_master.description_text);
			}
			string url = APIManager.Instance.GetAWSURL(path);
			webView = UniWebViewManager.OpenUrl(url, UniWebRect);
			webView.enabled = true;
		}

	}

	#region function

    private string ToDatePattern (DateTime self)									
	{
		return self.ToString ("yyyy/MM/dd");
	}

	private string ToShortDatePattern(DateTime self)
	{
		return self.ToString("MM/dd");
	}

	/// <summary>
	/// Appends a literal text suffix after the 24-hour time.
	/// </summary>
	private string ToShortTimePattern(DateTime self)
	{
		return self.ToString("HH:mmまで");
	}

	#endregion
}
