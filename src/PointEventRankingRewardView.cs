/*
 * Draws one merged ranking reward row. The rank range texts use a font chosen by the row's tier,
 * and there is one icon slot per entry in rewardItemList, each filled from an asset bundle.
 * PointEventRankingRewardViewInfo is the grouping record the controller builds; it holds a rank
 * range, a tier and every reward that shares that range. For each reward, SetBundleInfo_ picks the
 * bundle and asset name from the item type. The load callback then fills the slot's sprite and
 * quantity text, or greys the slot out when nothing loads.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using QuavoVio;
using AW_GameDefine;
using AssetBundles;

//ポイントイベントランキング報酬プレファブ(結果一覧で表示する）
public class PointEventRankingRewardView : MonoBehaviour, IView<PointEventRankingRewardModel> {

	/// <summary>
	/// Serializable so the image and count text of each slot can be assigned in the Unity
	/// inspector.
	/// </summary>
	[Serializable]
	public class RewardItemInfo{
		public Image image;
		public Text num;
	}

	public Font pointLankAFont;
	public Font pointLankBFont;
	public Font pointLankCFont;
	public Text rankNumUpper;
	public Text rankNumLower;
	public GameObject arrow;
	public GameObject upperType;
	public GameObject lowerType;
	/// <summary>
	/// Fixed reward slots; their count caps how many rewards of a group are shown.
	/// </summary>
	public List<RewardItemInfo> rewardItemList;

	public class PointEventRankingRewardViewInfo
	{
		public enum FontType { Gold, Silver, Copper, }
		public int rankNumUpper;
		public int rankNumLower;
		public List<PointEventRankingRewardModel.RewardData> rewardDataList;
		public FontType fontType;
		
		/// <summary>
		/// Leaves both rank bounds at 0 and the reward list empty; rewards are then added with
		/// AddRewardData.
		/// </summary>
		public PointEventRankingRewardViewInfo(FontType type){
			rewardDataList = new List<PointEventRankingRewardModel.RewardData>();
			fontType = type;
		}

		public PointEventRankingRewardViewInfo(PointEventRankingRewardModel data, FontType type){
			rankNumUpper = data.rank_num_upper;
			rankNumLower = data.rank_num_lower;
			rewardDataList = new List<PointEventRankingRewardModel.RewardData>();
			rewardDataList.Add(data.reward_data);
			fontType = type;
		}
		public void AddRewardData(PointEventRankingRewardModel.RewardData data){
			rewardDataList.Add(data);
		}

		/// <summary>
		/// A single-rank range such as 1-1 hides the lower bound and the arrow, while 3-10 shows
		/// both.
		/// </summary>
		public bool IsVisibleLowerText(){
			if(rankNumUpper == rankNumLower){
				return false;
			}else{
				return true;
			}
		}

	}
	private PointEventRankingRewardViewInfo viewInfo_;
	
	private PointEventRankingRewardModel model_;
	
	//ビューの更新
	public void Display(PointEventRankingRewardModel data)
	{
	}
	
	public void Display(PointEventRankingRewardViewInfo data){
		viewInfo_ = data;
		Font useFont = null;
		// Gold, Silver and Copper map to the A, B and C fonts, and any other value falls back to
		// the C font.
		switch(data.fontType){
			case PointEventRankingRewardViewInfo.FontType.Gold:
				useFont = pointLankAFont;
				break;
			case PointEventRankingRewardViewInfo.FontType.Silver:
				useFont = pointLankBFont;
				break;
			case PointEventRankingRewardViewInfo.FontType.Copper:
				useFont = pointLankCFont;
				break;
			default:
				useFont = pointLankCFont;
				break;
		}
		// An unassigned font leaves the texts in the font the prefab already has.
		if(useFont != null) {
			rankNumUpper.font = useFont;
			rankNumLower.font = useFont;
		}
		rankNumUpper.text = data.rankNumUpper.ToString();
		rankNumLower.text = data.rankNumLower.ToString();
		// Nothing here reactivates these objects; the controller clones a fresh view from
		// itemTemplate for each group.
		if(data.IsVisibleLowerText() == false) {
			arrow.SetActive(false);
			rankNumLower.gameObject.SetActive(false);
			lowerType.SetActive(false);
		}


		for(int i=0;i<rewardItemList.Count;i++){
			// Slot i shows reward i. Rewards past the last slot are not shown, and slots past the
			// last reward are greyed and emptied.
			if(viewInfo_.rewardDataList.Count > i){
				// The slot and its data come in as lambda parameters, so a load callback that
				// fires after the loop still writes to its own slot. It does not follow the single
				// shared i, which will have moved on by then.
				Action<RewardItemInfo, PointEventRankingRewardModel.RewardData> rewardAsset =(itemInfo, itemData) => {
					ChildrenAssetLoader loader = new ChildrenAssetLoader();
				    SetBundleInfo_(ref loader, itemData);
				    loader.LoadCompCallbackSprite = (asset) =>
				    {
						if (asset == null)
						{
							itemInfo.image.sprite = null;
							itemInfo.image.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
							itemInfo.num.text = string.Empty;
				        }
						else
						{
							itemInfo.image.sprite = asset;
							// Example: a quantity of 3 shows as x3.
							itemInfo.num.text = "x" + itemData.quantity.ToString();
				        }
				    };

				    // Starts the load; the sprite callback set above handles the result.
				    AssetBundleManager.Instance.LoadAssetStorage(loader);
            	};

				rewardAsset(rewardItemList[i], viewInfo_.rewardDataList[i]);
			}else{
				rewardItemList[i].image.sprite = null;
				rewardItemList[i].image.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
				rewardItemList[i].num.text = string.Empty;
			}
		}
	}

	private void SetBundleInfo_(ref ChildrenAssetLoader loader, PointEventRankingRewardModel.RewardData rewardData){
		
		// The integer id is cast to GameDefine.itemType. Card loads a whole card from the card
		// bundle and None loads CardNotFound; every other listed type loads an item image from the
		// item bundle, keyed by type id and master id. An id that matches no case leaves the
		// loader's names unset.
		switch ((GameDefine.itemType) rewardData.item_type_masters_id) {
            case GameDefine.itemType.None:
                loader.parentName = Utility.GetBundlePath(Utility.PathList.CARD_PATH);
                loader.childrenName = CardPaths.CardNotFound();
                break;
            case GameDefine.itemType.Money: // ゲーム内通貨
                loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
				loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
                break;
            case GameDefine.itemType.Stone: // ジェム
                loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
				loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
                break;
            case GameDefine.itemType.GashaPt: // ガシャポイント
                loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
				loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
                break;
            case GameDefine.itemType.Card: // カード
				loader.parentName = Utility.GetBundlePath(Utility.PathList.CARD_PATH);
				loader.childrenName = CardPaths.WholeCard(rewardData.masters_id);
                break;
            case GameDefine.itemType.NormalItem: // ノーマルアイテム
                loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
                loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
                break;
            case GameDefine.itemType.CombineItem: // 合成アイテム
                loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
                loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
                break;
            case GameDefine.itemType.EvolutionItem: // 進化アイテム
                loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
                loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
                break;
            case GameDefine.itemType.EnhancedArmamentCreateItem: // 武器生成アイテム
                loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
                loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
                break;
            case GameDefine.itemType.ExchangeItem: // 交換アイテム
                loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
                loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
                break;
            case GameDefine.itemType.EventItem: // イベントアイテム
                loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
                loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
                break;
            case GameDefine.itemType.EventPoint: // イベントポイント
                loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
                loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
                break;
            case GameDefine.itemType.SingleGashaTicket: // ガシャチケット単発
                loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
                loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
                break;
            case GameDefine.itemType.ContinueGashaTicket: // ガシャチケット連続
                loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
                loader.childrenName = CardPaths.ItemMaterial(rewardData.item_type_masters_id, rewardData.masters_id);
                break;
        }
	}

}
