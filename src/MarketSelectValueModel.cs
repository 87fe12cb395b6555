using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 交換数選択モデル
/// </summary>
public class MarketSelectValueModel : Model
{
	public MarketModel marketModel;
	public MarketBannerModel marketBannerModel;
	public MarketBannerModel.ExchangeItemDisplayMaster itemInfo;
	public List<MarketModel.UserItemData> userItemDataList;

	/// <summary>
	/// Initializes a new instance of the <see cref="MarketSelectValueModel"/> class.
	/// </summary>
	public MarketSelectValueModel()
	{
		marketModel = null;
		marketBannerModel = null;
		itemInfo = null;
		userItemDataList = null;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="MarketSelectValueModel"/> class.
	/// </summary>
	/// <param name="marketModel">Market model.</param>
	/// <param name="marketBannerModel">Market banner model.</param>
	/// <param name="itemInfo">Item info.</param>
	/// <param name="userItemDataList">User item data list.</param>
	public MarketSelectValueModel(
		MarketModel marketModel,
		MarketBannerModel marketBannerModel,
		MarketBannerModel.ExchangeItemDisplayMaster itemInfo,
		List<MarketModel.UserItemData> userItemDataList
	)
	{
		this.marketModel = marketModel;
		this.marketBannerModel = marketBannerModel;
		this.itemInfo = itemInfo;
		this.userItemDataList = userItemDataList;
	}
}
