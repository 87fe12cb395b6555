/*
 * Builds the item list for one banner. It clears the frame, clones one row per display master in
 * the banner and fills each row with its own row model. It then sets the banner image and shows
 * how many of the exchange items the user holds. If an icon image is assigned, it also loads the
 * banner's item icon asynchronously and gives it its native size.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

public class MarketItemView : MonoBehaviour, IView<MarketItemModel>
{
    private MarketItemModel model;
    public Image banner;
    public Image itemIcon;
    public Text exchangeItemText;

    public MarketItemItemView origin;
    public Transform marketFrame;

    public void Display(MarketItemModel data)
    {
        this.model = data;

        Utils.CleanChildren(marketFrame);
        for (int count = 0; count < model.bannerModel.exchangeItemDisplayMasterList.Count; count++)
        {
            MarketBannerModel.ExchangeItemDisplayMaster itemData = model.bannerModel.exchangeItemDisplayMasterList[count];
            // The lambda is invoked at once with the banner and the current row data as arguments,
            // so each row model is built from that iteration's values.
            Action<MarketBannerModel, MarketBannerModel.ExchangeItemDisplayMaster> action = (
                MarketBannerModel bannerModel,
                MarketBannerModel.ExchangeItemDisplayMaster m) =>
                {
                    MarketItemItemView displayItem = Utils.Clone<MarketItemItemView>(origin, marketFrame, false, false);
                    MarketItemItemModel itemModel = new MarketItemItemModel(model.marketModel, bannerModel, m, model.userItemDataList);
                    displayItem.Display(itemModel);
                };
            action(model.bannerModel, itemData);
        }
        
        data.bannerModel.SetSprite(banner);

        UpdateExchangeItemCount();

        // With no icon image assigned, the method stops here, after the count has already been
        // updated.
        if (itemIcon == null)
        {
            return;
        }
        // アイコン取得
        ChildrenAssetLoader loader = new ChildrenAssetLoader();
        loader.parentName = Utility.GetBundlePath(Utility.PathList.SMALL_ICON);
        // The asset name joins the banner's item type id and master id with underscores. Example:
        // type 3 and id 12 give SITM_3_12.
        loader.childrenName = "SITM_" + model.bannerModel.itemTypeMastersId + "_" + model.bannerModel.mastersId;

        loader.LoadCompCallbackSprite = delegate(Sprite asset) {
            itemIcon.sprite = asset;
            itemIcon.SetNativeSize();
        };

        AssetBundleManager.Instance.LoadAssetStorage(loader);
    }

    public void UpdateExchangeItemCount()
    {
        // Before any Display call there is no model to count from, so the text is left unchanged.
        if (model == null)
        {
            return;
        }

        exchangeItemText.text = model.bannerModel.GetExchangeItemNum(model.userItemDataList).ToString();
    }
}
