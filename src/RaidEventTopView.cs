/*
 * Renders the raid event top header from a loaded model: open and close dates from term_master, a
 * help badge counting relief requests, and logo and boss sprites loaded asynchronously from a
 * folder named after masters_id. Display needs term_master and relief_list set, so it must follow
 * a completed load.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;
using AW_DataClasses.Event;
using AW_DataClasses;
using AW_API_PostCreate;
using QuavoVio;

public class RaidEventTopView : MonoBehaviour
{
	[SerializeField]
	public GameObject help_num;

	[SerializeField]
	private static readonly string OPEN_DATE_TEMPLATE = "yyyy/MM/dd";
	[SerializeField]
	private static readonly string CLOSE_DATE_TEMPLATE = "MM/dd";
	/// <summary>
	/// Characters after HH:mm that are not format specifiers are copied literally, so the close
	/// time shows with that suffix.
	/// </summary>
	[SerializeField]
	private static readonly string CLOSE_TIME_DATE_TEMPLATE = "HH:mmまで";
	[SerializeField]
	public Text start_date;
	[SerializeField]
	public Text close_date;
	[SerializeField]
	public Text close_date_time;

	[SerializeField]
	public Image logo;

	[SerializeField]
	public Image avater;

	private RaidEventTopModel data_;

	/// <summary>
	/// Badge text is capped: 120 relief requests show "99+", 99 or fewer show the exact count, and
	/// zero hides the badge.
	/// </summary>
	private static readonly int MAX_HELP_NUMBER = 99;

	public void Display(RaidEventTopModel data)
	{
		data_ = data;
		start_date.text = ToDatePattern(data.term_master.event_open_date);
		close_date.text = ToShortDatePattern(data.term_master.event_close_date);
		close_date_time.text = ToShortTimePattern(data.term_master.event_close_date);

		int help = data.relief_list.Length;

		if(help > 0)
		{
			help_num.SetActive(true);

			var text = help_num.GetComponentInChildren<Text>();
			if (text != null)
			{
				text.text = help > MAX_HELP_NUMBER ? MAX_HELP_NUMBER.ToString() + "+" : help.ToString();
			}
		}
		else
		{
			help_num.SetActive(false);
		}

		// With masters_id 7 the folder is "eventraidid_7". It loads as "eventraid/eventraidid_7/"
		// with data resources and as "eventraidid_7" otherwise.
		var folder = string.Format("eventraidid_{0}", data.term_master.masters_id);

		ChildrenAssetLoader loader = new ChildrenAssetLoader();
		if (AssetBundleManager.LoadingDataResources)
		{
			loader.parentName = "eventraid" + "/" + folder + "/";
			loader.childrenName = "title_logo";
		}
		else
		{
			loader.parentName = folder;
			loader.childrenName = "title_logo";
		}
		// The sprite is assigned when the loader's callback runs, which may be after Display
		// returns.
		loader.LoadCompCallbackSprite = (asset) =>
		{
			logo.sprite = asset;
		};
		AssetBundleManager.Instance.LoadAssetStorage(loader);

		loader = new ChildrenAssetLoader();
		if (AssetBundleManager.LoadingDataResources)
		{
			loader.parentName = "eventraid" + "/" + folder + "/";
			loader.childrenName = "title_boss";
		}
		else
		{
			loader.parentName = folder;
			loader.childrenName = "title_boss";
		}
		loader.LoadCompCallbackSprite = (asset) =>
		{
			avater.sprite = asset;
		};
		AssetBundleManager.Instance.LoadAssetStorage(loader);
	}

	/// <summary>
	/// Formatting uses the current culture, so the '/' in the open date becomes the culture's date
	/// separator.
	/// </summary>
	string ToDatePattern(DateTime self)
	{
		return self.ToString(OPEN_DATE_TEMPLATE);
	}

	string ToShortDatePattern(DateTime self)
	{
		return self.ToString(CLOSE_DATE_TEMPLATE);
	}

	string ToShortTimePattern(DateTime self)
	{
		return self.ToString(CLOSE_TIME_DATE_TEMPLATE);
	}
}
