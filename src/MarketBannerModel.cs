/*
 * Builds one exchange banner from a server dictionary, including its nested list of exchangeable
 * entries, and serves the banner screen. SetSprite fills a UI Image from a cached sprite, or loads
 * the sprite from the market banner asset bundle and caches it. GetExchangeItemNum reports how
 * much the user holds of the item the banner spends, and GetExchangeItemNameAndUnit picks that
 * item's label and unit. Both lookups switch on itemTypeMastersId cast to GameDefine.itemType.
 * GetExchangeItemNum also writes itemMastersId, so that field only means something after it has
 * run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;
using AW_MasterManager;
using AW_GameDefine;

/// <summary>
/// 交換バナーモデル
/// </summary>
public class MarketBannerModel : Model
{
	/// <summary>
	/// 交換アイテム表示マスタ
	/// </summary>
	public class ExchangeItemDisplayMaster
	{
		public int id;
		public string name;
		public int itemTypeMastersId;
		public int mastersId;
		public int quantiry;
		public int spendValue;
		/// <summary>
		/// Starts as the master limit; MarketModel.ApplyExchangeCount lowers it in place by the
		/// user's change count.
		/// </summary>
		public int limitCount;
		public string descriptionText;

		public ExchangeItemDisplayMaster ()
		{
		}

		/// <summary>
		/// Every key must be present, because the dictionary indexer throws KeyNotFoundException on
		/// a missing key. Numbers go through Convert.ToInt32, so boxed long values from the parser
		/// are accepted, and the "quantity" key lands in quantiry.
		/// </summary>
		public ExchangeItemDisplayMaster (Dictionary<string, object> data)
		{
			id = System.Convert.ToInt32 (data["id"]);
			name = (string)data["name"];
			itemTypeMastersId = System.Convert.ToInt32 (data["item_type_masters_id"]);
			mastersId = System.Convert.ToInt32 (data["masters_id"]);
			quantiry = System.Convert.ToInt32 (data["quantity"]);
			spendValue = System.Convert.ToInt32 (data["spend_value"]);
			limitCount = System.Convert.ToInt32 (data["limit_count"]);
			descriptionText = (string)data["description_text"];
		}
	}

	private Sprite sprite_ = null;
	public int exchangeGroupMastersId;
	public string name;
	public int itemTypeMastersId;
	/// <summary>
	/// Not read from the dictionary; it stays 0 until GetExchangeItemNum sets it.
	/// </summary>
	public int itemMastersId;
	public int mastersId;
	public string openDatatime;
	public string closeDatatime;

	public List<ExchangeItemDisplayMaster> exchangeItemDisplayMasterList;

	/// <summary>
	/// Initializes a new instance of the <see cref="MarketBannerModel"/> class.
	/// </summary>
	public MarketBannerModel ()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="MarketBannerModel"/> class.
	/// </summary>
	/// <param name="data">Data.</param>
	public MarketBannerModel (Dictionary<string, object> data)
	{
		sprite_ = null;
		exchangeGroupMastersId = System.Convert.ToInt32 (data ["exchange_group_masters_id"]);
		name = (string)data["name"];
		itemTypeMastersId = System.Convert.ToInt32 (data ["item_type_masters_id"]);
		mastersId = System.Convert.ToInt32 (data ["masters_id"]);
		openDatatime = (string)data["open_datetime"];
		closeDatatime = (string)data["close_datetime"];

		exchangeItemDisplayMasterList = new List<ExchangeItemDisplayMaster> ();
		// exchange_item_display_masters must be a List<object> of dictionaries; an empty list
		// gives a banner with no entries, and a missing key or another type throws.
		List<object> bannerList = (List<object>)data ["exchange_item_display_masters"];
		for (int i = 0; i < bannerList.Count; i++) {
			var bannerData = (Dictionary<string, object>)bannerList [i];
			var modelItem = new ExchangeItemDisplayMaster (bannerData);
			exchangeItemDisplayMasterList.Add (modelItem);
		}
	}

	/// <summary>
	/// バナーにセットするスプライト
	/// </summary>
	/// <returns>The sprite.</returns>
	public Sprite Sprite
	{
		get
		{
			return this.sprite_;
		}
		set
		{
			this.sprite_ = value;
		}
	}

	/// <summary>
	/// バナーにスプライトをセットする
	/// </summary>
	/// <param name="image">Image object.</param>
	public void SetSprite (Image image)
	{
		// The cached sprite is reused without touching the bundle. sprite_ stays null until the
		// load callback runs, so calls made while a load is pending also reach the loader.
		if (this.sprite_ != null) {
			image.sprite = this.sprite_;
		} else {
			ChildrenAssetLoader expressionLoader = new ChildrenAssetLoader ();
			expressionLoader.parentName = Utility.GetBundleName (Utility.BundleList.MarketBanner);
			expressionLoader.childrenName = CardPaths.MarketBanner (exchangeGroupMastersId);
			// The callback writes both the Image passed to this call and the cache, so later calls
			// take the branch above.
			expressionLoader.LoadCompCallbackSprite = (asset) => {
				image.sprite = asset;
				this.sprite_ = asset;
			};
			AssetBundleManager.Instance.LoadAssetStorage (expressionLoader);
		}
	}

	/// <summary>
	/// 現在の交換アイテムの数を取得
	/// </summary>
	/// <returns>The exchange item display number.</returns>
	public int GetExchangeItemNum (List<MarketModel.UserItemData> userItemDataList)
	{
		// num stays 0 for unknown types and when no matching user item is found.
		int num = 0;
		switch ((GameDefine.itemType)itemTypeMastersId) {
		case GameDefine.itemType.Money:
			num = UserStatusManager.Instance.UserStatusModel.Money;
			// サーバで持っているリンコンはこのカラム位置に不正な値が入っているかもしれないのでマスタIDは0にする
			itemMastersId = 0;
			break;
		case GameDefine.itemType.Stone:
			// Stones and gacha points, like money, come from UserStatusManager rather than the
			// list, and itemMastersId is reset to 0 as for money.
			num = UserStatusManager.Instance.UserStoneModel.GetStoneValue ();
			itemMastersId = 0;
			break;
		case GameDefine.itemType.GashaPt:
			num = UserStatusManager.Instance.UserStatusModel.GachaPoint;
			itemMastersId = 0;
			break;
		case GameDefine.itemType.ExchangeItem:
			// The inner break leaves only the for loop, so the first entry with this type and the
			// banner's mastersId wins and its id is copied into itemMastersId. Example: an entry
			// (ExchangeItem, masters_id 3, 12 held) with mastersId 3 returns 12.
			for (int i = 0; i < userItemDataList.Count; i++) {
				if (userItemDataList [i].item_type_masters_id == (int)GameDefine.itemType.ExchangeItem
				    && userItemDataList[i].masters_id == mastersId) {
					num = userItemDataList [i].possession_number;
					itemMastersId = userItemDataList [i].masters_id;
					break;
				}
			}
			break;
		case GameDefine.itemType.EventItem:
			// Same first-match search as above, for event items and, below, event points.
			for (int i = 0; i < userItemDataList.Count; i++) {
				if (userItemDataList [i].item_type_masters_id == (int)GameDefine.itemType.EventItem
				    && userItemDataList [i].masters_id == mastersId) {
					num = userItemDataList [i].possession_number;
					itemMastersId = userItemDataList [i].masters_id;
					break;
				}
			}
			break;
		case GameDefine.itemType.EventPoint:
			for (int i = 0; i < userItemDataList.Count; i++) {
				if (userItemDataList [i].item_type_masters_id == (int)GameDefine.itemType.EventPoint
				    && userItemDataList [i].masters_id == mastersId) {
					num = userItemDataList [i].possession_number;
					itemMastersId = userItemDataList [i].masters_id;
					break;
				}
			}
			break;
		default:
			num = 0;
			break;
		}
		return num;
	}

	/// <summary>
	/// アイテムの名称と単位を取得する
	/// </summary>
	/// <param name="userItemDataList">User item data list.</param>
	/// <param name="name">Name.</param>
	/// <param name="unit">Unit.</param>
	public void GetExchangeItemNameAndUnit (List<MarketModel.UserItemData> userItemDataList, ref string name, ref string unit)
	{
		// There is no default case, and any case that assigns nothing leaves name and unit as the
		// caller passed them in through ref.
		switch ((GameDefine.itemType)itemTypeMastersId) {
		case GameDefine.itemType.Money:
			name = "リンクコイン";
			unit = "LC";
			break;
		case GameDefine.itemType.Stone:
			name = "星屑石";
			unit = "個";
			break;
		case GameDefine.itemType.GashaPt:
			name = "ガシャポイント";
			unit = "ポイント";
			break;
		case GameDefine.itemType.ExchangeItem:
			// ExchangeItem and EventItem names come from the item master, and a null lookup gives
			// an empty name; the unit is 個 for exchange items and empty for event items.
			var itemModel1 = MasterManager.Instanse.getItemMasterById (GameDefine.itemType.ExchangeItem, mastersId);
			if (itemModel1 != null) {
				var itemBase = (ItemBase)itemModel1;
				name = itemBase.name;
			} else {
				name = string.Empty;
			}
			unit = "個";
			break;
		case GameDefine.itemType.EventItem:
			var itemModel2 = MasterManager.Instanse.getItemMasterById (GameDefine.itemType.EventItem, mastersId);
			if (itemModel2 != null) {
				var itemBase = (ItemBase)itemModel2;
				name = itemBase.name;
			} else {
				name = string.Empty;
			}
			unit = string.Empty;
			break;
		case GameDefine.itemType.EventPoint:
			// EventPoint labels are set only if the user list holds at least one EventPoint entry,
			// whatever its masters_id; otherwise name and unit are left unchanged.
			for (int i = 0; i < userItemDataList.Count; i++) {
				if (userItemDataList [i].item_type_masters_id == (int)GameDefine.itemType.EventPoint) {
					name = "イベントポイント";
					unit = "ポイント";
					break;
				}
			}
			break;
		}
	}
}
