/*
 * Carries the market data, the selected banner and the user's item list into the market item
 * screen. The scene overwrites the market data and the item list when the screen is returned to.
 */
using System.Collections.Generic;

public class MarketItemModel : Model
{
    public MarketModel marketModel;
    public MarketBannerModel bannerModel;
    public List<MarketModel.UserItemData> userItemDataList;

    public MarketItemModel() { marketModel = null; bannerModel = null;  userItemDataList = null; }
    public MarketItemModel(MarketModel data0, MarketBannerModel data1, List<MarketModel.UserItemData> data2)
    {
        marketModel = data0;
        bannerModel = data1;
        userItemDataList = data2;
    }
}
