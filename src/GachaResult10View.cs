/*
 * Shows the result of a ten-draw gacha. Display hides every card slot and every new badge, then
 * turns one slot back on for each drawn item, sets its new and duplicate markers, and loads its
 * card sprite through the asset bundle manager. It then works out the cost label. The cost comes
 * from one of three helpers, picked by gacha type. Each helper reads its own master record and the
 * campaign table fetched for the player's level, and points SpendIcon at the resource sprite
 * through __setSpendIcon. A free draw keeps the icon work but forces the shown cost to 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using AssetBundles;

public class GachaResult10View : MonoBehaviour, IView<GachaResultListModel> {

	/// <summary>
	/// Receives the number Display computes, which can be -1 when the step-up group lookup fails
	/// and isFree is false.
	/// </summary>
	public Text stone_number;
	public Image SpendIcon;	// JewelIcon からIDが変わってるので注意.

	/// <summary>
	/// Data.
	/// </summary>
	public Image[] icons = new Image[10];
	/// <summary>
	/// Indexed in step with icons by item position; Display hides all of them before showing the
	/// ones whose item has new_flag set.
	/// </summary>
	public Image[] new_icon = new Image[10];
	/// <summary>
	/// Turned on for a slot whose item has user_cards_id below 1, off otherwise; only slots that
	/// hold an item are touched.
	/// </summary>
	public Image[] over_icon = new Image[10];	// キャラトレード重複表示

	/// <summary>
	/// Called when new data is being displayed.
	/// </summary>
	/// <param name="data">Data.</param>
	public void Display(GachaResultListModel data)
	{
	}

	/// <summary>
	/// Called when new data is being displayed.
	/// </summary>
	/// <param name="data">Data.</param>
	public void Display(GachaResultListModel data, bool isFree = false)
	{
		// Every slot is reset first so a previous result with more items leaves no stale card or
		// badge visible.
		foreach(Image icon in this.icons)
		{
			icon.gameObject.SetActive(false);
		}

		foreach(Image _icon in this.new_icon)
		{
			_icon.gameObject.SetActive(false);
		}

		// Slot i follows data.items[i], so the slot arrays need at least as many entries as there
		// are items; ten are allocated.
		for(int i=0; i < data.items.Length; ++i)
		{
			icons[i].gameObject.SetActive(true);
			if(data.items[i].new_flag == true)
			{
				new_icon[i].gameObject.SetActive(true);
			} else {
				new_icon[i].gameObject.SetActive(false);
			}

			// キャラトレード重複表示
			if(data.items[i].user_cards_id < 1)
			{
				over_icon[i].gameObject.SetActive(true);
			}
			else
			{
				over_icon[i].gameObject.SetActive(false);
			}

			// アイコン
			ChildrenAssetLoader loader = new ChildrenAssetLoader();
			// The card sprite is a child asset named from card_masters_id inside the card bundle
			// path, and it is applied to the slot in the completion callback.
			loader.parentName = Utility.GetBundlePath(Utility.PathList.CARD_PATH);
			loader.childrenName = CardPaths.WholeCard(data.items[i].card_masters_id);
			loader.LoadCompCallbackSprite = ( asset ) => {
				this.icons[i].sprite = asset;
			};
			AssetBundleManager.Instance.LoadAssetStorage(loader);
		}

		// キャンペーン情報
		Dictionary<AW_GameDefine.GameDefine.CampaignType, int> campaigns = AW_GameInfoManager.GameInfoManager.Instance.getGachaCampaign(UserStatusManager.Instance.UserStatusModel.Level);
		// 消費対象
		int spend_value_tmp = 0;
		// Only the normal, step-up and box types have a helper; any other type leaves the cost at
		// 0 and SpendIcon untouched.
		switch(data.gacha_model.gacha_type_master_id)
		{
		case GasyaModel.GACHA_TYPE_MASTER_ID_NORMAL:		// 通常ガチャ.
			spend_value_tmp = this.__setSpendNormal(data, campaigns);
			break;
		case GasyaModel.GACHA_TYPE_MASTER_ID_STEP_UP:		// ステップアップガチャ.
			spend_value_tmp = this.__setSpendStepUp(data, campaigns);
			break;
		case GasyaModel.GACHA_TYPE_MASTER_ID_BOX:			// 加重抽選ガチャ.
			spend_value_tmp = this.__setSpendBox(data, campaigns);
			break;
		}

		// Applied after the helper has run, so the spend icon is still loaded while the label
		// reads 0.
		if(isFree)
		{
			spend_value_tmp = 0;
		}

		this.stone_number.text = spend_value_tmp.ToString();
	}
	// ユーザガチャ.
	private int __setSpendNormal(GachaResultListModel data, Dictionary<AW_GameDefine.GameDefine.CampaignType, int> Camp)
	{
		// The resource type picks both the icon and which master field supplies the cost.
		int spend_type = data.gacha_model.gacha_master.resource_spend__item_type_masters_id;	// 消費リソース.

		int spend_value = 0;
		// 消費リソース情報を取得.
		if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_POINT ||
		   spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_STONE ||
		   spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_KAKERAS ||
		   spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_FRIENDSHIP_POINT)
		{
			// The four fixed resource types need no master id for their icon.
			this.__setSpendIcon(this.SpendIcon, spend_type);
		}
		else if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_ITEM)
		{
			this.__setSpendIcon(this.SpendIcon, spend_type, data.gacha_model.gacha_master.item_spend__item_masters_id);
		}
		else if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_CONTINUITY_ITEM)
		{
			this.__setSpendIcon(this.SpendIcon, spend_type, data.gacha_model.gacha_master.continuity_item_spend__item_masters_id);
		}

		// ポイントの場合はキャンペーン適用.
		if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_POINT)
		{
			if(Camp != null && Camp.ContainsKey(AW_GameDefine.GameDefine.CampaignType.GachaFreePoint))
			{
				// The campaign value is a percentage of the base cost, rounded half up. A base of
				// 300 at 50 gives 300*50/100+0.5 = 150.5, which truncates to 150. A base of 1 at
				// 10 gives 0.6, which truncates to 0 and is lifted to 1 below.
				spend_value = (int)(((float)data.gacha_model.gacha_master.continuity_spend_value * (float)(Camp[AW_GameDefine.GameDefine.CampaignType.GachaFreePoint])/100.0f) + 0.5f);
				if(spend_value < 1)
				{
					spend_value = 1;
				}
			}
			else
			{
				spend_value = data.gacha_model.gacha_master.continuity_spend_value;
			}
		}
		else if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_STONE)
		{
			spend_value = data.gacha_model.gacha_master.continuity_spend_value;
		}
		else if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_KAKERAS)
		{
			spend_value = data.gacha_model.gacha_master.continuity_spend_value;
		}
		else if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_FRIENDSHIP_POINT)
		{
			spend_value = data.gacha_model.gacha_master.continuity_spend_value;
		}
		else if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_ITEM)
		{
			spend_value = data.gacha_model.gacha_master.item_spend_value;
		}
		else if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_CONTINUITY_ITEM)
		{
			spend_value = data.gacha_model.gacha_master.continuity_item_spend_value;
		}

		// 消費リソースが所持数以下ならコンテニューもの優先.
		if(data.gacha_model.gacha_master.continue_user_item != null &&
		   data.gacha_model.gacha_master.continue_user_item.possession_number >= data.gacha_model.gacha_master.continuity_item_spend_value)
		{
			// When the player holds at least continuity_item_spend_value of the continue item, it
			// wins over the type chosen above. Both cost and icon are replaced, and this starts a
			// second icon load after the earlier one.
			spend_value = data.gacha_model.gacha_master.continuity_item_spend_value;
			this.__setSpendIcon(this.SpendIcon,
			                    data.gacha_model.gacha_master.continuity_item_spend__item_type_masters_id,
			                    data.gacha_model.gacha_master.continuity_item_spend__item_masters_id);
		}

		return spend_value;
	}

	// ステップアップガチャ
	private int __setSpendStepUp(GachaResultListModel data, Dictionary<AW_GameDefine.GameDefine.CampaignType, int> Camp)
	{
		int spend_type = data.gacha_model.step_gacha_master.resource_spend__item_type_masters_id;	// 消費リソース.
		int spend_value = 0;
		// Stays 0 when play_data is null, so the group for step 0 is requested.
		int curStep = 0;
		bool isAfter = false;

		// 現在のガチャ回数を取得.
		if (data.gacha_model.play_data != null)
		{
			curStep = data.gacha_model.play_data.use_count;
		}

		// Past the last step of a looping step-up, isAfter is set. A missing group is then not
		// treated as an error, and every pricing branch below leaves the cost at 0.
		if(curStep >= data.gacha_model.step_gacha_master.max_count &&
		   data.gacha_model.step_gacha_master.after_final_step_type == AW_StepUpGachaMasters.AW_StepUpGachaMastersEnumAfterFinalStepType.LOOP)
		{
			isAfter = true;	// ループなのでcurStepを操作せず次回の抽選用にばらしておく.
		}

		GalvaLin.StepUpGachaGroupMasterData groupMaster = data.gacha_model.step_gacha_master.getGachaGroupData(curStep);
		if(groupMaster == null && isAfter == false)
		{
			// Reports the error and returns -1, which Display writes into the label unless isFree.
			GameUtils.Error(6);	// なんか予期してない値、ぬるぽ、配置エラー、引っ掛けの原因
			return -1;
		}

		// アイコンの取得.
		this.__setSpendIcon(this.SpendIcon, spend_type);

		// Only the four fixed resource types are priced here. Item and continue-item types get an
		// icon with master id 0 and a cost of 0, and no continue-item override is applied.
		if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_POINT)
		{
			if(isAfter == false)
			{
				if(Camp != null && Camp.ContainsKey(AW_GameDefine.GameDefine.CampaignType.GachaFreePoint))
				{
					// Same half-up percentage rounding and minimum of 1 as the normal gacha,
					// applied to the current step group's cost.
					spend_value = (int)(((float)groupMaster.spend_value * (float)(Camp[AW_GameDefine.GameDefine.CampaignType.GachaFreePoint])/100.0f) + 0.5f);
					if(spend_value < 1)
					{
						spend_value = 1;
					}
				}
				else
				{
					spend_value = groupMaster.spend_value;
				}
			}
		}
		else if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_STONE)
		{
			if(isAfter == false)
			{
				spend_value = groupMaster.spend_value;
			}
		}
		else if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_KAKERAS)
		{
			if(isAfter == false)
			{
				spend_value = groupMaster.spend_value;
			}
		}
		else if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_FRIENDSHIP_POINT)
		{
			if(isAfter == false)
			{
				spend_value = groupMaster.spend_value;
			}
		}
		return spend_value;
	}

	// 加重抽選ガチャ.
	private int __setSpendBox(GachaResultListModel data, Dictionary<AW_GameDefine.GameDefine.CampaignType, int> Camp)
	{
		// Follows __setSpendNormal branch for branch, reading every field from box_gacha_master
		// instead of gacha_master.
		int spend_type = data.gacha_model.box_gacha_master.resource_spend__item_type_masters_id;	// 消費リソース.

		int spend_value = 0;
		// 消費リソース情報を取得.
		if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_POINT ||
		   spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_STONE ||
		   spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_KAKERAS ||
		   spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_FRIENDSHIP_POINT)
		{
			this.__setSpendIcon(this.SpendIcon, spend_type);
		}
		else if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_ITEM)
		{
			this.__setSpendIcon(this.SpendIcon, spend_type, data.gacha_model.box_gacha_master.item_spend__item_masters_id);
		}
		else if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_CONTINUITY_ITEM)
		{
			this.__setSpendIcon(this.SpendIcon, spend_type, data.gacha_model.box_gacha_master.continuity_item_spend__item_masters_id);
		}
		// ポイントの場合はキャンペーン適用.
		if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_POINT)
		{
			if(Camp != null && Camp.ContainsKey(AW_GameDefine.GameDefine.CampaignType.GachaFreePoint))
			{
				spend_value = (int)(((float)data.gacha_model.box_gacha_master.continuity_spend_value * (float)(Camp[AW_GameDefine.GameDefine.CampaignType.GachaFreePoint])/100.0f) + 0.5f);
				if(spend_value < 1)
				{
					spend_value = 1;
				}
			}
			else
			{
				spend_value = data.gacha_model.box_gacha_master.continuity_spend_value;
			}
		}
		else if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_STONE)
		{
			spend_value = data.gacha_model.box_gacha_master.continuity_spend_value;
		}
		else if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_KAKERAS)
		{
			spend_value = data.gacha_model.box_gacha_master.continuity_spend_value;
		}
		else if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_FRIENDSHIP_POINT)
		{
			spend_value = data.gacha_model.box_gacha_master.continuity_spend_value;
		}
		else if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_ITEM)
		{
			spend_value = data.gacha_model.box_gacha_master.item_spend_value;
		}
		else if(spend_type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_CONTINUITY_ITEM)
		{
			spend_value = data.gacha_model.box_gacha_master.continuity_item_spend_value;
		}

		// 消費リソースが所持数以下ならコンテニューもの優先.
		if(data.gacha_model.box_gacha_master.continue_user_item != null &&
		   data.gacha_model.box_gacha_master.continue_user_item.possession_number >= data.gacha_model.box_gacha_master.continuity_item_spend_value)
		{
			// Same continue-item override as the normal gacha, using the box master's continue
			// item and costs.
			spend_value = data.gacha_model.box_gacha_master.continuity_item_spend_value;
			this.__setSpendIcon(this.SpendIcon,
			                    data.gacha_model.box_gacha_master.continuity_item_spend__item_type_masters_id,
			                    data.gacha_model.box_gacha_master.continuity_item_spend__item_masters_id);
		}

		return spend_value;
	}

	// リソースのアイコン.
	private void __setSpendIcon(Image target, int type, int mastersId = 0)
	{
		// Hidden before the load starts. The callback shows it again only when a non-null sprite
		// arrives, so a missing asset leaves the icon hidden.
		target.gameObject.SetActive(false);
		ChildrenAssetLoader loader = new ChildrenAssetLoader();
		loader.parentName = Utility.GetBundleName(Utility.BundleList.Items);
		if(type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_POINT ||
		   type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_STONE ||
		   type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_KAKERAS ||
		   type == AW_GameDefine.GameDefine.RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID_FRIENDSHIP_POINT)
		{	// ポイント、ストーン、カケラ、絆ポイントはIDを使わない.
			// Fixed resources always use 0 for the id part, so a type of 3 yields gasha_3_0. Other
			// types append mastersId, so type 3 with mastersId 12 would yield gasha_3_12.
			loader.childrenName = string.Format("gasha_{0}_0", type);
		}
		else
		{
			loader.childrenName = string.Format("gasha_{0}_{1}", type, mastersId);
		}

		// The callback captures target, so each load started on the same Image sets its sprite
		// when that load completes.
		loader.LoadCompCallbackSprite = ( asset ) => {
			if(asset != null)
			{
				target.sprite = asset;
				target.gameObject.SetActive(true);
			}
		};
		AssetBundleManager.Instance.LoadAssetAsyncStorage(loader);
	}
}
