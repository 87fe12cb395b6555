/*
 * Shows the chosen legion's panel. The background sprite is loaded from the event's bg folder by
 * the legion's file name. Name, level and correction value come from legion_info, and team points,
 * personal points and rank come from the model. The controller calls it only when legion_selected
 * is true.
 */
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

/// <summary>
/// 合戦Top画面選択済みビュー
/// </summary>
public class LegionEventTopSelectedView : MonoBehaviour, IView<LegionEventTopModel>
{
	private LegionEventTopModel data_;
	/// <summary>レギオン背景画像</summary>
	public Image team_bg;
	/// <summary>レギオン名</summary>
	public Text legion_name;
	/// <summary>平均レベル</summary>
	public Text level;
	/// <summary>補正値</summary>
	public Text correct_value;
	/// <summary>レギオンポイント</summary>
	public Text team_point;
	/// <summary>個人獲得ポイント</summary>
	public Text player_point;
	/// <summary>レギオンランク</summary>
	public Text team_rank;

	public void Display(LegionEventTopModel data)
	{
		data_ = data;

		string folderId = string.Format("eventlegionid_{0}", data_.legion_event_id);
		ChildrenAssetLoader loader = new ChildrenAssetLoader();

		// For example, event id 12 gives eventlegion/eventlegionid_12/bg/ with
		// LoadingDataResources, and eventlegionid_12/bg/ without it.
		if (AssetBundleManager.LoadingDataResources)
		{
			loader.parentName = "eventlegion/" + folderId + "/bg/";
			loader.childrenName = data.legion_info.flame_file_name;
		}
		else
		{
			loader.parentName = folderId + "/bg/";
			loader.childrenName = data.legion_info.flame_file_name;
		}
		loader.LoadCompCallbackSprite = delegate(Sprite asset) {
			team_bg.sprite = asset;
		};
		AssetBundleManager.Instance.LoadAssetStorage(loader);

		legion_name.text = data_.legion_info.name;
		level.text = data_.legion_info.average_level.ToString();
		// Unlike the candidate card, a correction value of -1 is shown as it is, because there is
		// no -1 check here.
		correct_value.text = string.Format("チーム補正値 {0}", data_.legion_info.correction_value);
		team_point.text = data.legion_point.ToString();
		player_point.text = data.user_point.ToString();
		team_rank.text = data.ranking_no.ToString();
	}
}
