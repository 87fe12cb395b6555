/*
 * Shows one album card cell. An open card hides the placeholder, loads its whole-card sprite
 * asynchronously from the card bundle and falls back to the empty-card sprite when the result is
 * null. It also shows the new icon according to the flag. A locked card shows only the
 * placeholder. Tap raises OnCardTap with the id from the last Display.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;

using AssetBundles;
using AW_MasterManager;


public class AlbumCardView : ItemView
{
    public class OnTapEvent : UnityEvent<int> { }

    public Image new_icon;
    private int card_id_;

    protected OnTapEvent onCardTap;
    /// <summary>
    /// Created lazily, so listeners can be added before Display is ever called.
    /// </summary>
    public OnTapEvent OnCardTap { get { return onCardTap ?? (onCardTap = new OnTapEvent()); } }

    public void Display(int card_id, bool is_open, bool is_new)
    {
        card_id_ = card_id;
        if (is_open)
        {
            Portrait.gameObject.SetActive(true);
            if (Placeholder != null)
                Placeholder.gameObject.SetActive(false);
            // The Portrait ends up hidden here and only becomes visible when the load callback
            // reactivates it.
            Portrait.gameObject.SetActive(false);

            var loader = new ChildrenAssetLoader();
            loader.parentName = Utility.GetBundlePath(Utility.PathList.CARD_PATH);
            loader.childrenName = CardPaths.WholeCard(card_id);
            loader.LoadCompCallbackSprite = ((Sprite asset) => {


                // A null sprite starts a second load for the empty-card image. Portrait is
                // activated right away, before that fallback arrives.
                if (asset == null)
                {
                    var loader2 = new ChildrenAssetLoader();
                    loader2.parentName = Utility.GetBundlePath(Utility.PathList.CARD_PATH);
                    loader2.childrenName = CardPaths.CardEmpty();
                    loader2.LoadCompCallbackSprite = ((Sprite enp) => {
                        Portrait.sprite = enp;
                    });
                    AssetBundleManager.Instance.LoadAssetStorage(loader2);
                }
                else
                {
                    Portrait.sprite = asset;

                }
                Portrait.gameObject.SetActive(true);
            });

            AssetBundleManager.Instance.LoadAssetStorage(loader);

            if (is_new)
            {
                new_icon.gameObject.SetActive(true);
            }
            else
            {
                new_icon.gameObject.SetActive(false);
            }
        }
        else
        {
            Portrait.gameObject.SetActive(false);
            Placeholder.gameObject.SetActive(true);
            new_icon.gameObject.SetActive(false);
        }
    }

    public void Tap()
    {
        OnCardTap.Invoke(card_id_);
    }

}
