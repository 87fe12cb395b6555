/*
 * Fills one exchangeable item row with its name, description, cost, remaining exchange count and
 * an icon that loads asynchronously. The remaining count is the item's limit minus the user's
 * recorded exchanges of that item. The exchange button is enabled only when that remainder is not
 * zero and the user holds at least the cost in the banner's exchange currency. Pressing the button
 * saves a checkpoint and opens the quantity selection screen with the same data.
 */
using UnityEngine;
using UnityEngine.UI;
using AssetBundles;

public class MarketItemItemView : MonoBehaviour, IView<MarketItemItemModel>
{
    private MarketItemItemModel model;
    public Image icon;
    public Text nameText;
    public Text descriptionText;
    public Text spendValueText;
    public Text limitCountText;
    public Button button;
    private int exchangeLimitCount_;
    public void Display(MarketItemItemModel data)
    {
        this.model = data;
        nameText.text = data.itemInfo.name;
        descriptionText.text = data.itemInfo.descriptionText;
        spendValueText.text = data.itemInfo.spendValue.ToString();
        int exchangeCount = 0;
        // Scans every exchange record. If several match the item id the last one wins, and if none
        // match the count stays 0. Example: a limit of 5 with changeCount 2 leaves a remainder of
        // 3.
        for (int i = 0; i < model.marketModel.userExchangeInfoList.Count; i++)
        {
            if (model.marketModel.userExchangeInfoList[i].exchangeItemDisplayMastersId == model.itemInfo.id)
            {
                exchangeCount = model.marketModel.userExchangeInfoList[i].changeCount;
            }
        }

        exchangeLimitCount_ = data.itemInfo.limitCount - exchangeCount;
        limitCountText.text = exchangeLimitCount_.ToString();

        // アイコン取得
        ChildrenAssetLoader iconLoader = new ChildrenAssetLoader();
		Utils.SetItemSpritePath( iconLoader, data.itemInfo.itemTypeMastersId, data.itemInfo.mastersId );

        iconLoader.LoadCompCallbackSprite = delegate(Sprite asset) {
			icon.sprite = asset;
        };

        AssetBundleManager.Instance.LoadAssetStorage(iconLoader);

        // Removing the listener first keeps a reused row from stacking a second listener when
        // Display runs again.
        button.onClick.RemoveListener(ExchangeButton);
        if (CanExchange_() == true)
        {
            button.interactable = true;
            button.onClick.AddListener(ExchangeButton);
        }
        else
        {
            button.interactable = false;
        }
    }

    private bool CanExchange_()
    {
        // A remainder of zero disables the exchange without looking at the currency held.
        if (exchangeLimitCount_ == 0)
        {
            return false;
        }
        int count = model.bannerModel.GetExchangeItemNum(model.userItemDataList);
        // Example: holding 300 against a cost of 100 allows the exchange, while holding 99 does
        // not.
        return count >= model.itemInfo.spendValue;
    }

    public void ExchangeButton()
    {
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
        UISceneManager.Instance.SetCheckpoint();
        MarketSelectValueModel marketSelectValueModel = new MarketSelectValueModel(model.marketModel, model.bannerModel, model.itemInfo, model.userItemDataList);
        UISceneManager.Instance.LocalTransition(UIScene.Id.MarketSelectValue, marketSelectValueModel, true, string.Empty);
    }
}
