using UnityEngine;
using UnityEngine.Events;
using AssetBundles;

// One card or item picture on a screen: shows a card by its master id, an item by its kind and
// id, or the empty placeholder, and reports taps on the picture, taps on the placeholder and
// long taps.
public class CardView : ItemView
{
    public UnityEvent OnLongTap = new UnityEvent();
    public UnityEvent OnPortraitSelection = new UnityEvent();
    public UnityEvent OnPlaceholderSelection = new UnityEvent();

    // A card by its master id; 0 or less shows the placeholder.
    public void Display(int cardId)
    {
        if (cardId <= 0)
        {
            ShowPortrait(false);
            return;
        }
        ShowPortrait(true);
        string path = CardPaths.WholeCard(cardId);
        var loader = new ChildrenAssetLoader();
        loader.parentName = Utility.GetBundlePath(Utility.PathList.CARD_PATH);
        loader.LoadCompCallbackAssetBundle = (bundle) =>
        {
            var sprite = bundle.LoadSprite(path);
            if (!sprite)
            {
                sprite = bundle.LoadSprite(CardPaths.CardNotFound());
            }
            if (Portrait != null)
            {
                Portrait.sprite = sprite;
            }
        };
        AssetBundleManager.Instance.LoadAssetStorage(loader);
    }

    public void Display(CardModel card)
    {
        Display(card == null ? 0 : card.Id);
    }

    // An item (isItem) by its kind and master id, or else a card whose master id the model holds.
    public void Display(ItemModel item, bool isItem = false)
    {
        if (item == null)
        {
            ShowPortrait(false);
            return;
        }
        if (!isItem)
        {
            Display(item.Id);
            return;
        }
        ShowPortrait(true);
        var loader = new ChildrenAssetLoader();
        if (item is EnhancedArmorModel)
        {
            loader.parentName = Utility.GetBundleName(Utility.BundleList.Addarmorrecipes);
            loader.childrenName = CardPaths.AddArmor(item.Id);
        }
        else if (item.Type == ItemModel.ItemType.FUSION)
        {
            loader.parentName = Utility.GetBundleName(Utility.BundleList.Addarmormaterials);
            loader.childrenName = CardPaths.CardFusionMaterial(item.Id);
        }
        else if (item.Type == ItemModel.ItemType.ADDARMOR_FUSION)
        {
            loader.parentName = Utility.GetBundleName(Utility.BundleList.Addarmormaterials);
            loader.childrenName = CardPaths.AddArmorMaterial(item.Id);
        }
        else
        {
            loader.parentName = Utility.GetBundlePath(Utility.PathList.ITEM_PATH);
            loader.childrenName = CardPaths.ItemMaterial((int)item.Type, item.Id);
        }
        loader.LoadCompCallbackSprite = (sprite) =>
        {
            if (sprite && Portrait != null)
            {
                Portrait.sprite = sprite;
            }
        };
        AssetBundleManager.Instance.LoadAssetStorage(loader);
    }

    // One unit of a held item; grayOut dims the picture.
    public void Display(UserItemDisplayModel item, bool isItem, bool grayOut)
    {
        Display(item, isItem);
        if (Portrait != null)
        {
            Portrait.color = grayOut ? Color.gray : Color.white;
        }
    }

    // A copy of this view under parent.
    public T Clone<T>(Transform parent) where T : CardView
    {
        return Utils.Clone<T>(this as T, parent);
    }

    // Called by the picture's button.
    public void PortraitTap()
    {
        OnPortraitSelection.Invoke();
    }

    // Called by the placeholder's button.
    public void PlaceholderTap()
    {
        OnPlaceholderSelection.Invoke();
    }

    // Called by the picture's long-tap detector.
    public void LongTap()
    {
        OnLongTap.Invoke();
    }
}
