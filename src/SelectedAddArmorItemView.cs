/*
 * Shows one selected material: Display requests the portrait from the materials asset bundle and
 * writes the quantity and name, Clean blanks the slot, and Owned dims the portrait to half alpha
 * when false. Display resets the color to white, so Owned must follow Display to take effect.
 */
using DG.Tweening;
using AssetBundles;
using UnityEngine;
using UnityEngine.UI;

public class SelectedAddArmorItemView : MonoBehaviour, IView<SelectedAddArmorItemModel>
{
    public Image Portrait;
    public Text Quantity;
    public Text Title;

    private OnSelectEvent onSelect;
    private SelectedAddArmorItemModel model;

    public OnSelectEvent OnSelect
    {
        get
        {
            if (onSelect == null)
                onSelect = new OnSelectEvent();
            return onSelect;
        }
    }

    public void Display(SelectedAddArmorItemModel data)
    {
        Portrait.color = Color.white;
        ChildrenAssetLoader loader = new ChildrenAssetLoader();
        loader.parentName = AssetBundles.Utility.GetBundleName(AssetBundles.Utility.BundleList.Addarmormaterials);
        loader.childrenName = CardPaths.AddArmorMaterial(data.Item.Id);
        loader.LoadCompCallbackSprite = (Sprite asset) => {
            Portrait.sprite = asset;
        };
        AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader);
        // A quantity of 3 shows as "x3".
        Quantity.text = "x" + data.Quantity;
        Title.text = data.Item.Name;
    }

    public void Clean()
    {
		// Clearing the color hides the portrait while keeping its sprite and object active.
		Portrait.color = Color.clear;
        Quantity.text = string.Empty;
        Title.text = string.Empty;
    }

    public void Owned(bool b)
    {
        Portrait.color = b ? Color.white : new Color(1f, 1f, 1f, 0.5f);
    }

    public void OnDisable()
    {
        Portrait.sprite = null;
    }

    public class OnSelectEvent : UnityEngine.Events.UnityEvent<SelectedAddArmorItemModel>
    {
    }
}
