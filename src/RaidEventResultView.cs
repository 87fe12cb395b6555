/*
 * Fills the raid result screen from RaidEventResultModel in one Display call: boss name, level,
 * attribute icon, HP slider, the boss image from an asset bundle, stage text and remaining time. A
 * success_flag of 1 shows the success panel and the three rewards (participation, MVP, discovery).
 * Each reward shows its item sprite with an "x" count, or an empty-card sprite and blank text when
 * it is absent. Any other value shows only the failure panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

public class RaidEventResultView : MonoBehaviour {

	/// <summary>ボス情報</summary>
	public Text boss_name;
	public Text boss_level_num;
	public Image avater;
	public Text hp_num;
	public Slider hp_slider;
	public List<Image> attribute_list;
	/// <summary>ボス期間</summary>
	public Text last_time;
	public Text stage_name;
	public Text stage_description;
	/// <summary>クリア成功</summary>
	public GameObject success;
	/// <summary>クリア失敗</summary>
	public GameObject faild;

	/// <summary>参加報酬</summary>
	public Image join;
	public Text joinCount;
	/// <summary>MVP報酬</summary>
	public Image mvp;
	public Text mvpCount;
	/// <summary>発見報酬</summary>
	public Image dicover;
	public Text dicoverCount;

	RaidEventResultModel data_;

	/// <summary>期間切れフラグ取得</summary>
	/// <value>期間切れフラグ</value>
	public bool Inactive_Flag { get; protected set;}

	/// <summary>
	/// ビュー表示
	/// </summary>
	/// <param name="data">データ</param>
	public void Display(RaidEventResultModel data)
	{
		data_ = data;

		Inactive_Flag = false;

		boss_name.text = data.RaidBossMaster.name;
		boss_level_num.text = data.Master.level.ToString();
		setAttribute(data.RaidBossMaster.attribute_type_masters_id);
		int now_hp = data.Summary.now_hp;
		int hp = data.Master.hp;
		hp_num.text = now_hp.ToString();
		// スライダー
		hp_slider.minValue = 0f;
		hp_slider.maxValue = hp;
		hp_slider.value = now_hp;

		string parent_name = string.Format("eventraidid_{0}", data.Summary.event_raid_masters_id);
		string child_name = string.Format ("tab_boss_image_{0}", data.RaidBossMaster.id);
		ChildrenAssetLoader loader = new ChildrenAssetLoader();
		// As on the confirmation view, the resource-loading mode adds an "eventraid/" prefix and a
		// trailing slash to the parent name.
		if (AssetBundleManager.LoadingDataResources) {
			loader.parentName = "eventraid/" + parent_name + "/";
			loader.childrenName = child_name;
		} else {
			loader.parentName = parent_name;
			loader.childrenName = child_name;
		}
		loader.LoadCompCallbackSprite = asset => 
		{
			avater.sprite = asset;
		};
		AssetBundleManager.Instance.LoadAssetStorage (loader);

		this.DisplayRemainsTime();

		stage_name.text = data.StageMaster.name;
		stage_description.text = data.StageMaster.description_text;

		if (data_.success_flag == 1) {
			success.SetActive(true);
			faild.SetActive (false);
			if (data_.Reward != null) {
				SetRewardImage (join, data_.Reward);
				// The count reads "x" followed by the quantity; a quantity of 3 shows "x3".
				joinCount.text = "x" + data_.Reward.quantity;
			} else {
				SetNoneImage (join);
				joinCount.text = string.Empty;
			}
			if (data_.Reward_MVP != null) {
				SetRewardImage (mvp, data_.Reward_MVP);
				mvpCount.text = "x" + data_.Reward_MVP.quantity;
			} else {
				SetNoneImage (mvp);
				mvpCount.text = string.Empty;
			}
			if (data_.Reward_Discovery != null) {
				SetRewardImage (dicover, data_.Reward_Discovery);
				dicoverCount.text = "x" + data_.Reward_Discovery.quantity;
			} else {
				SetNoneImage (dicover);
				dicoverCount.text = string.Empty;
			}
		} else {
			success.SetActive(false);
			faild.SetActive (true);
		}
	}

	/// <summary>
	/// 報酬画像設定
	/// </summary>
	/// <param name="image">表示先</param>
	/// <param name="reward">報酬</param>
	private void SetRewardImage(Image image, Raid_Event_Defines.RAID_REWARD reward)
	{
		ChildrenAssetLoader loader = new ChildrenAssetLoader();
		// The sprite path comes from the reward's item type and master id, and the sprite is set
		// when the loader's callback fires.
		Utils.SetItemSpritePath (loader, reward.item_type_masters_id, reward.masters_id);
		loader.LoadCompCallbackSprite = asset =>
		{
			image.sprite = asset;
		};
		AssetBundleManager.Instance.LoadAssetStorage (loader);
	}

	/// <summary>
	/// 報酬なし画像設定
	/// </summary>
	/// <param name="image">表示先</param>
	private void SetNoneImage(Image image)
	{
		ChildrenAssetLoader loader = new ChildrenAssetLoader();
		// Uses the empty-card sprite from the card bundle as the image for a missing reward.
		loader.parentName = AssetBundles.Utility.GetBundlePath (AssetBundles.Utility.PathList.CARD_PATH);
		loader.childrenName = CardPaths.CardEmpty ();
		loader.LoadCompCallbackSprite = asset =>
		{
			image.sprite = asset;
		};
		AssetBundleManager.Instance.LoadAssetStorage (loader);
	}

	/// <summary>
	/// 残り時間表記
	/// </summary>
	public void DisplayRemainsTime() {
		// A success_flag of 2 always shows a zero time. Otherwise the gap to limit_datetime is
		// clamped at zero, so a passed limit shows 00:00:00, and 30 hours 5 minutes shows
		// 30:05:00.
		if (data_.success_flag == 2) {
			last_time.text = "0:00:00";
		} else {
			System.TimeSpan b = data_.Summary.limit_datetime - AW_GameTimeManager.GameTimeManager.Instance.Now;
			if (b < System.TimeSpan.Zero) {
				b = System.TimeSpan.Zero;
			}
			last_time.text = string.Format ("{0:00}:{1:00}:{2:00}", (int)b.TotalHours, b.Minutes, b.Seconds);
		}
	}

	/// <summary>
	/// 属性設定
	/// </summary>
	/// <param name="attributeType">属性Type</param>
	private void setAttribute(int attributeType)
	{
		foreach(Image attribute in attribute_list)
		{
			attribute.gameObject.SetActive(false);
		}
		// attributeType is used as an index, so it must fall within attribute_list.
		attribute_list[attributeType].gameObject.SetActive(true);
	}
}
