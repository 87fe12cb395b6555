/*
 * Fills the top screen's shared header: open and close dates from the event term, the logo and
 * character sprites, and which of the rank text, pre-start text, challenge button and end text are
 * visible. The sprites load through AssetBundleManager, and their callbacks set each Image when it
 * arrives. Visibility depends on three times from the event term: announce open, event open and
 * event close.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using AW_GameTimeManager;
using AssetBundles;

/// <summary>
/// 合戦Top画面メインビュー
/// </summary>
public class LegionEventTopMainView : MonoBehaviour, IView<LegionEventTopModel>
{
	private LegionEventTopModel data_;
	/// <summary>合戦ロゴ画像</summary>
	public Image logo;
	/// <summary>合戦キャラ画像</summary>
	public Image character;
	/// <summary>合戦開催日</summary>
	public Text start_date;
	/// <summary>合戦終了日</summary>
	public Text close_date;
	/// <summary>合戦終了時間</summary>
	public Text close_date_time;
	/// <summary>ランク文言</summary>
	public GameObject rank_text;
	/// <summary>合戦前文言</summary>
	public GameObject start_before_text;
	/// <summary>挑戦ボタン</summary>
	public GameObject event_button;
	/// <summary>終了文言</summary>
	public GameObject end_text;

	public void Display(LegionEventTopModel data)
	{
		data_ = data;
		// The term lookup is keyed by legion_event_id, so the model's event id must be set before
		// Display runs.
		EventTermManager.EventTermData evData = EventTermManager.Instance.GetEventTerm(4, data_.legion_event_id);
		start_date.text = ToDatePattern(evData.event_open_datetime);
		close_date.text = ToShortDatePattern(evData.event_close_datetime);
		close_date_time.text = ToShortTimePattern(evData.event_close_datetime);

		string folderId = string.Format("eventlegionid_{0}", data_.legion_event_id);
		ChildrenAssetLoader loader = new ChildrenAssetLoader();

		// The asset path depends on the loading mode. For example, event id 12 gives
		// eventlegion/eventlegionid_12/title_logo with LoadingDataResources, and
		// eventlegionid_12/title_logo without it.
		if (AssetBundleManager.LoadingDataResources)
		{
			loader.parentName = "eventlegion/" + folderId + "/";
			loader.childrenName = "title_logo";
		}
		else
		{
			loader.parentName = folderId + "/";
			loader.childrenName = "title_logo";
		}
		loader.LoadCompCallbackSprite = delegate(Sprite asset) {
			logo.sprite = asset;
		};
		AssetBundleManager.Instance.LoadAssetStorage(loader);

		// A new loader is made for the character image, because the first one still belongs to the
		// pending logo load and its callback.
		loader = new ChildrenAssetLoader();
		if (AssetBundleManager.LoadingDataResources)
		{
			loader.parentName = "eventlegion/" + folderId + "/";
			loader.childrenName = "title_charcter";
		}
		else
		{
			loader.parentName = folderId + "/";
			loader.childrenName = "title_charcter";
		}
		loader.LoadCompCallbackSprite = delegate(Sprite asset) {
			character.sprite = asset;
		};
		AssetBundleManager.Instance.LoadAssetStorage(loader);

		// Before the announce time none of the four objects is touched, so they keep whatever
		// state they already had.
		if (GameTimeManager.Instance.EventStartCheck(evData.announce_open_datetime))
		{
			if (!GameTimeManager.Instance.EventStartCheck(evData.event_open_datetime))//開始日前
			{
				rank_text.SetActive(false);
				start_before_text.SetActive(true);
				event_button.SetActive(false);
				end_text.SetActive(false);
			}
			else if (GameTimeManager.Instance.EventEndCheck(evData.event_close_datetime))//終了
			{
				rank_text.SetActive(true);
				start_before_text.SetActive(false);
				event_button.SetActive(false);
				end_text.SetActive(true);
			}
			else//開催中
			{
				rank_text.SetActive(true);
				start_before_text.SetActive(false);
				event_button.SetActive(true);
				end_text.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 日表示
	/// </summary>
	/// <param name="self">System.DateTime</param>
	/// <returns>文字列</returns>
	private string ToDatePattern(DateTime self)
	{
		return self.ToString("yyyy/MM/dd");
	}

	/// <summary>
	/// 時表示
	/// </summary>
	/// <param name="self">System.DateTime</param>
	/// <returns>文字列</returns>
	private string ToShortDatePattern(DateTime self)
	{
		return self.ToString("MM/dd");
	}

	/// <summary>
	/// 短い時表示
	/// </summary>
	/// <param name="self">System.DateTime</param>
	/// <returns>文字列</returns>
	private string ToShortTimePattern(DateTime self)
	{
		// HH is the 24-hour clock, so half past six in the evening shows as 18:30まで.
		return self.ToString("HH:mmまで");
	}
}
