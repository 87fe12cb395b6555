/*
 * List item view for an enhanced armament entry: Display stores the model, sets title and
 * description, resets the background to unselected and requests the portrait sprite from the
 * recipe asset bundle. The portrait stays hidden until the load callback sets it, at full opacity
 * when enabled and half alpha when not. InvokeSelect and InvokeLongTap pass the stored model to
 * listeners of the two events.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using AssetBundles;

public class EnhancedArmamentView : MonoBehaviour, IView<EnhancedArmamentItemModel> {
    private ItemSelectedEvent onItemSelection;
    private ItemSelectedEvent onItemLongTap;
    public Image Portrait;
    public Text Title;
    public Text Description;
    public Sprite selectBG;
    public Sprite no_selectBG;

    /// <summary>
    /// Created on first access so listeners can be attached before any item is displayed.
    /// </summary>
    public ItemSelectedEvent OnItemSelection
    {
        get
        {
            if (onItemSelection == null)
                onItemSelection = new ItemSelectedEvent();
            return onItemSelection;
        }
    }

    public ItemSelectedEvent OnItemLongTap
    {
        get
        {
            if (onItemLongTap == null)
                onItemLongTap = new ItemSelectedEvent();
            return onItemLongTap;
        }
    }

    public EnhancedArmamentItemModel model;

    public void Display(EnhancedArmamentItemModel data) {
        Display(data, true);
    }

    public void Display(EnhancedArmamentItemModel data, bool enable) {
        model = data;
        // Hidden until the new sprite arrives so the previous item's portrait is not shown during
        // the load.
        Portrait.gameObject.SetActive(false);
        ChildrenAssetLoader loader = new ChildrenAssetLoader();
        loader.parentName = Utility.GetBundleName(Utility.BundleList.Addarmorrecipes);
        loader.childrenName = CardPaths.AddArmor(model.Id);
        loader.LoadCompCallbackSprite = (Sprite asset) => {
            Portrait.sprite = asset;
            if(!enable)
            {
                Portrait.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
            }
            else
            {
                Portrait.color = Color.white;
            }
            Portrait.gameObject.SetActive(true);
        };
        AssetBundleManager.Instance.LoadAssetStorage(loader);

        Title.text = model.Name;
        Description.text = model.Description;
        SetBg(false);
    }

    public void OnDisable() {
        Portrait.sprite = null;
    }

    public void SetBg(bool isSelected)
    {
        // Does nothing when this object has no Image.
        var img = GetComponent<Image>();
        if (img != null)
        {
            img.sprite = isSelected ? selectBG : no_selectBG;
        }
    }

    public void InvokeSelect() {
        OnItemSelection.Invoke(model);
    }

    public void InvokeLongTap()
    {
        OnItemLongTap.Invoke(model);
    }

    public class ItemSelectedEvent : UnityEvent<EnhancedArmamentItemModel> { }
}
