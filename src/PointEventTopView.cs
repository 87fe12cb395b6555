/*
 * Fills the point event top screen from a loaded model: dates from the event term, point and rank
 * from the model, and an embedded web page chosen by event phase. The web view opened in Display
 * is closed and dropped in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using AssetBundles;
using AW_GameTimeManager;
using AW_EventMissionDefine;
using QuavoVio;

public class PointEventTopView : MonoBehaviour  ,IView<PointEventTopModel>
{
    //オブジェクト↓
    [SerializeField]
	public Image titleLogo;
    public Text  startDate;
    public Text  endDate;
    public Text  endTime;
    public Text  reachPoint;
    public Text  ranking;

    public RectTransform UniWebRect;
    private UniWebViewManager.UniWebViewHelper webView;

    private PointEventTopModel model_;

	void OnDisable()
	{
		if (webView != null)
		{
			webView.Close();
			webView = null;
		}
	}

	public void Display (PointEventTopModel data)
    {
        model_ = data;

        // Display reads the term's open and close times directly, so the term for event_id must
        // exist before Display runs.
        var evo = EventTermManager.Instance.GetEventTerm (1, model_.event_id);
        startDate.text = ToDatePattern (evo.event_open_datetime);
        endDate.text = ToShortDatePattern (evo.event_close_datetime);
        endTime.text = ToShortTimePattern (evo.event_close_datetime);

        reachPoint.text = data.event_point.ToString ();
        ranking.text    = data.rank_num.ToString();

		// The page suffix is _a when EventStartCheck is false, _c when both checks are true, and
		// _b otherwise. For description_text ev01, a started but unfinished event gives
		// event/html/ev01_b.html.
		if (!string.IsNullOrEmpty (data.description_text) && UniWebRect != null)
        {
            string path = string.Format("event/html/{0}_b.html", data.description_text);

            if (GameTimeManager.Instance.EventStartCheck(evo.event_open_datetime) == true)
            {
                if (GameTimeManager.Instance.EventEndCheck(evo.event_close_datetime) == true)
                {
                    path = string.Format("event/html/{0}_c.html", data.description_text);
                }
                else
                {
                    path = string.Format("event/html/{0}_b.html", data.description_text);
                }
            }
            else
            {
			    path = string.Format("event/html/{0}_a.html", data.description_text);
            }
            string url = APIManager.Instance.GetAWSURL(path);
            webView = UniWebViewManager.OpenUrl(url, UniWebRect);
        }

        if (titleLogo != null)
        {
			titleLogo.gameObject.SetActive(false);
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

	private string ToShortTimePattern(DateTime self)
	{
		// Formats 24-hour hours and minutes followed by a literal text suffix.
		return self.ToString("HH:mmまで");
	}

    #endregion
}
