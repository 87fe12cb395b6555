/*
 * Fills the drop event's top panel with its open and close times and opens an HTML description in
 * a web view. Display reads the event term for type 2 and the model's event_id, formats the dates,
 * hides the logo and picks a page variant by the event's phase. OnDisable closes the web view that
 * Display opened.
 */
using UnityEngine;
using UnityEngine.UI;
using AW_DataClasses;
using AW_MasterManager;
using QuavoVio;
using System;

/// <summary>
/// Drop event top view.
/// </summary>
public class DropEventTopView : MonoBehaviour, IView<DropEventTopModel>
{
	[SerializeField]
	private Image           logo;

	[SerializeField]
	private Text            start;
	[SerializeField]
	private Text            end;
	[SerializeField]
	private Text            time;

	[SerializeField]
	private RectTransform	webviewArea;

	private UniWebViewManager.UniWebViewHelper helper;

	private DropEventTopModel data_;
	public void Display(DropEventTopModel data)
	{
		data_ = data;
		EventTermManager.EventTermData EvTerm = EventTermManager.Instance.GetEventTerm (2,data_.event_id);
		start.text = ToDatePattern(EvTerm.event_open_datetime);
		end.text = ToShortDatePattern(EvTerm.event_close_datetime);
		time.text = ToShortTimePattern(EvTerm.event_close_datetime);

		if(logo != null)
		{
			logo.gameObject.SetActive(false);
		}

		// No page is opened without a description key or a web view area; the key is the base of
		// the HTML file name.
		if(string.IsNullOrEmpty(data.description_text) == false && webviewArea != null)
		{
			string html = string.Format("event/html/{0}_b.html",data.description_text);
			// Variant by phase: _a before the open time, _b while open, _c once EventEndCheck on
			// the close time is true; for key ev01 before opening this gives
			// event/html/ev01_a.html.
			if (AW_GameTimeManager.GameTimeManager.Instance.EventStartCheck (EvTerm.event_open_datetime) == true ) {
				if (AW_GameTimeManager.GameTimeManager.Instance.EventEndCheck (EvTerm.event_close_datetime) == true ) {
					html = string.Format("event/html/{0}_c.html",data.description_text);
				}else{
					html = string.Format("event/html/{0}_b.html",data.description_text);
				}
			} else {
				html = string.Format("event/html/{0}_a.html",data.description_text);
			}

			// The API manager turns the relative path into a full URL, and the page is shown
			// inside webviewArea.
			string path =APIManager.Instance.GetAWSURL(html);
			helper = UniWebViewManager.OpenUrl(path,webviewArea);
		}
	}

	void OnDisable()
	{
		if(helper != null)
		{
			helper.Close();
		}
	}

	private string ToDatePattern(DateTime self)
	{
		return self.ToString("yyyy/MM/dd");
	}
	private string ToShortDatePattern(DateTime self)
	{
		return self.ToString("MM/dd");
	}
	private string ToShortTimePattern(DateTime self)
	{
		// The Japanese suffix is copied as literal text, so 18:30 formats as 18:30まで.
		return self.ToString("HH:mmまで");
	}
}
