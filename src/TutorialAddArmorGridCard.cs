/*
 * Grid card for an enhanced armament. Display records the id, requests the recipe sprite from the
 * Addarmorrecipes bundle and, by default, disables the tap button. The sprite is applied only if
 * loading returns an asset. onEATap raises onTap so listeners can react to the card.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using AssetBundles;

public class TutorialAddArmorGridCard : MonoBehaviour
{
    [SerializeField]
    protected Image Portrait;

    [SerializeField]
    protected Button Trigger;

    [SerializeField]
    protected Image SelectFrame;

    public OnTapEvent onTap = new OnTapEvent();

    // ID番号
    public int id;

    public void Display(int id, bool gray = true)
    {
        this.id = id;

        // Portrait
        var path = CardPaths.AddArmor(id);
        var loader = new ChildrenAssetLoader();
        loader.parentName = Utility.GetBundleName(Utility.BundleList.Addarmorrecipes);
        loader.childrenName = path;
        loader.LoadCompCallbackSprite = (asset) =>
        {
            // A null asset leaves the current portrait unchanged.
            if (asset)
            {
                Portrait.sprite = asset;
            }
        };
        AssetBundleManager.Instance.LoadAssetStorage(loader);

        if (gray)
        {
            SetGray();
        }
    }

    /// <summary>
    /// Virtual; here it only disables the trigger button, so the card can no longer be tapped.
    /// </summary>
    public virtual void SetGray()
    {
        Trigger.interactable = false;
    }

    public void onEATap()
    {
        onTap.Invoke();
    }

    public class OnTapEvent : UnityEvent { }
}
