/*
 * Shows one deck slot and relays its taps. Display records the slot number, shows the card picture
 * or the placeholder, and enables or disables their buttons and the armament button by non_select.
 * The pictures come from asset bundles and are set in load callbacks, after Display returns. Each
 * tap handler fires its event, and each event is created on first use.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// One slot of a deck: the card's picture (or the empty placeholder) and the button of the
// enhanced armament set in the slot; reports taps on each and long taps on the card.
public class DeckCardView : MonoBehaviour
{
    public Image Portrait;
    public Image Placeholder;
    public Image button;
    /// <summary>
    /// Overwritten by every Display call, so a listener can read which slot this view currently
    /// shows.
    /// </summary>
    public int slot;

    /// <summary>
    /// The events below are created on first access, so each getter returns the same instance,
    /// never null, whether listeners subscribe before or after the first tap.
    /// </summary>
    private UnityEvent onPortraitSelection;
    public UnityEvent OnPortraitSelection
    {
        get
        {
            if (onPortraitSelection == null)
            {
                onPortraitSelection = new UnityEvent();
            }
            return onPortraitSelection;
        }
    }

    private UnityEvent onPlaceholderSelection;
    public UnityEvent OnPlaceholderSelection
    {
        get
        {
            if (onPlaceholderSelection == null)
            {
                onPlaceholderSelection = new UnityEvent();
            }
            return onPlaceholderSelection;
        }
    }

    private UnityEvent onButtonSelection;
    public UnityEvent OnButtonSelection
    {
        get
        {
            if (onButtonSelection == null)
            {
                onButtonSelection = new UnityEvent();
            }
            return onButtonSelection;
        }
    }

    private UnityEvent onLongTap;
    public UnityEvent OnLongTap
    {
        get
        {
            if (onLongTap == null)
            {
                onLongTap = new UnityEvent();
            }
            return onLongTap;
        }
    }

    public void Display(int card_masters_id, UserEnhancedArmorModel ea, int slot, bool non_select = false)
    {
        // A null armament becomes id 0, which shows the empty or unavailable armament button
        // rather than a picture.
        Display(card_masters_id, ea == null ? 0 : ea.EnhancedArmorId, slot, non_select);
    }

    // A card master id of 0 or less shows the placeholder; an armament master id of 0 or less
    // shows the empty (or, when nothing may be chosen, the unavailable) armament button.
    public void Display(int card_masters_id, int ea_masters_id, int slot, bool non_select = false)
    {
        this.slot = slot;
        if (card_masters_id > 0)
        {
            Portrait.gameObject.SetActive(true);
            if (Placeholder != null)
            {
                Placeholder.gameObject.SetActive(false);
            }
            SetInteractable(Portrait, !non_select);
            // The path is built before the load starts, and the callback uses the value captured
            // for this call.
            string cardPath = CardPaths.WholeCard(card_masters_id);
            var portraitLoader = new AssetBundles.ChildrenAssetLoader();
            portraitLoader.parentName = AssetBundles.Utility.GetBundlePath(AssetBundles.Utility.PathList.CARD_PATH);
            portraitLoader.LoadCompCallbackAssetBundle = (bundle) =>
            {
                var card = bundle.LoadSprite(cardPath);
                // If the bundle has no sprite for this card, the card-not-found sprite is shown in
                // its place.
                Portrait.sprite = card ? card : bundle.LoadSprite(CardPaths.CardNotFound());
            };
            AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(portraitLoader);
        }
        else if (Placeholder != null)
        {
            Portrait.gameObject.SetActive(false);
            Placeholder.gameObject.SetActive(true);
            SetInteractable(Placeholder, !non_select);
            // The placeholder's sprite is replaced only when nothing may be chosen. Otherwise it
            // keeps whatever sprite it already has.
            if (non_select)
            {
                var emptyLoader = new AssetBundles.ChildrenAssetLoader();
                emptyLoader.parentName = AssetBundles.Utility.GetBundlePath(AssetBundles.Utility.PathList.CARD_PATH);
                emptyLoader.childrenName = CardPaths.CardEmpty();
                emptyLoader.LoadCompCallbackSprite = (empty) =>
                {
                    if (empty)
                    {
                        Placeholder.sprite = empty;
                    }
                };
                AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(emptyLoader);
            }
        }
        else
        {
            // A view without a placeholder only hides the portrait, so an empty slot shows nothing
            // at all.
            Portrait.gameObject.SetActive(false);
        }

        // A slot view without an armament button is finished once the card part is set.
        if (button == null)
        {
            return;
        }
        SetInteractable(button, !non_select);
        string path = CardPaths.EnhancedArmor(ea_masters_id, true);
        var buttonLoader = new AssetBundles.ChildrenAssetLoader();
        buttonLoader.parentName = AssetBundles.Utility.GetBundleName(AssetBundles.Utility.BundleList.Enhancedarmor);
        buttonLoader.LoadCompCallbackAssetBundle = (bundle) =>
        {
            // An id of 0 or less skips the lookup and takes the fallback. For example, id 0 with
            // non_select false shows EnhancedArmorEmpty, and with non_select true it shows
            // EnhancedArmorNo. An id above 0 whose sprite is missing falls back the same way.
            var armor = ea_masters_id > 0 ? bundle.LoadSprite(path) : null;
            if (armor)
            {
                button.sprite = armor;
            }
            else
            {
                button.sprite = bundle.LoadSprite(non_select ? CardPaths.EnhancedArmorNo() : CardPaths.EnhancedArmorEmpty());
            }
        };
        AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(buttonLoader);
    }

    private static void SetInteractable(Image image, bool interactable)
    {
        // An image with no Button component is left as it is, so the call does nothing.
        var b = image.GetComponent<Button>();
        if (b != null)
        {
            b.interactable = interactable;
        }
    }

    // Called by the card picture's button.
    public void OnCardTap()
    {
        OnPortraitSelection.Invoke();
    }

    // Called by the placeholder's button.
    public void OnPlaceholderTap()
    {
        OnPlaceholderSelection.Invoke();
    }

    // Called by the armament button.
    public void OnButtonTap()
    {
        OnButtonSelection.Invoke();
    }

    // Called by the card picture's long-tap detector.
    public void OnCardLongTap()
    {
        OnLongTap.Invoke();
    }
}
