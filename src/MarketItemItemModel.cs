/*
 * Bundles everything one exchangeable item row needs: the market data, its banner, the item's
 * display master and the user's item list. The parameterless constructor leaves all of them null.
 */
using System.Collections.Generic;

public class MarketItemItemModel : Model
{
    public MarketModel marketModel;
    public MarketBannerModel bannerModel;
    public MarketBannerModel.ExchangeItemDisplayMaster itemInfo;
    public List<MarketModel.UserItemData> userItemDataList;

    public MarketItemItemModel() { bannerModel = null; itemInfo = null; userItemDataList = null; }

    public MarketItemItemModel(MarketModel marketModel, MarketBannerModel model, MarketBannerModel.ExchangeItemDisplayMaster data, List<MarketModel.UserItemData> userItemDataList)
    {
        this.marketModel = marketModel;
        this.bannerModel = model;
        this.itemInfo = data;
        this.userItemDataList = userItemDataList;
    }
}
