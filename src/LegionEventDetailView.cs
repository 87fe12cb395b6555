/*
 * Shows a legion event's term and description page. The dates come from EventTermManager for the
 * event id, and the description is an HTML file opened in a web view for UniWebRect. On disable
 * the web view is closed and the reference dropped, so a later Display opens a fresh one.
 */
using UnityEngine;
using UnityEngine.UI;


public class LegionEventDetailView : MonoBehaviour, IView<LegionEventDetailModel> {
	private LegionEventDetailModel			data_;

	public	Image					banner;
	public	Text					StartDay;
	public	Text					EndDay;
	public	Text					EndTime;
	public	RectTransform			UniWebRect;
	
	UniWebViewManager.UniWebViewHelper webView;
	
	private void OnDisable(){
		if( webView != null ){
			webView.Close();
			webView = null;
		}
	}
	
	public void Display( LegionEventDetailModel data ){
		data_ = data;

		EventTermManager.EventTermData eventData = EventTermManager.Instance.GetEventTerm( AW_Form.EventForm.Form.LEGION, data_.event_legion_masters_id  );
		StartDay.text = ToDatePattern( eventData.event_open_datetime );
		EndDay.text = ToShortDatePattern( eventData.event_close_datetime );
		EndTime.text = ToShortTimePattern(  eventData.event_close_datetime );
		
		if( banner != null ) banner.gameObject.SetActive( false );
		
		// The page suffix follows the event phase: _a before open, _b while open and not closed,
		// _c after close. For a description_text of "x" after close the path is
		// "event/html/x_c.html", which GetAWSURL then turns into a full URL.
		if( string.IsNullOrEmpty(data.description_text) == false && UniWebRect != null ){
			string path =  string.Format("event/html/{0}_b.html" ,data.description_text );
			if( AW_GameTimeManager.GameTimeManager.Instance.EventStartCheck( eventData.event_open_datetime ) == true ) {
				// 開始済みの場合
				if( AW_GameTimeManager.GameTimeManager.Instance.EventEndCheck( eventData.event_close_datetime ) == true ) {
					// 終了済みの場合
					path =  string.Format("event/html/{0}_c.html" ,data.description_text );
				}else{
					//未終了の場合
					path =  string.Format("event/html/{0}_b.html" ,data.description_text );
				}
			}else{
				//未開始の場合
				path =  string.Format("event/html/{0}_a.html" ,data.description_text );
			}
			string url = QuavoVio.APIManager.Instance.GetAWSURL( path );
			webView = UniWebViewManager.OpenUrl( url, UniWebRect);
		}
		
		
		
	}
	
	/// <summary>
	/// The three formatters give year/month/day for the start, month/day for the end, and the end
	/// hour and minute followed by a suffix.
	/// </summary>
	private string ToDatePattern( System.DateTime self ){
		return self.ToString("yyyy/MM/dd");
	}
	
	private string ToShortDatePattern( System.DateTime self ){
		return self.ToString("MM/dd");
	}
	
	private string ToShortTimePattern( System.DateTime self ){
		return self.ToString("HH:mmまで");
	}
}
