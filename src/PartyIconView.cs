/*
 * Shows one card's image in a party slot. Display loads the card's big or small sprite from an
 * asset bundle and crossfades it in through a temporary clone of Icon. It then raises
 * OnAnimationEnd, which MainPanelController uses to release its swap lock. Update applies a shared
 * alpha, tweened from 0 to 1 by each Display, to every image in icons.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
using AssetBundles;


public class PartyIconView : MonoBehaviour
{
    public Image    Icon;
    public bool     isBig;
    public float    switchDuration;
    public Image[] icons;

    public UnityEvent OnAnimationEnd { get; protected set; }

	private int _card_id;
    private int length = 0;
    private float iconsAlpha;

    public int SetCardId { get { return _card_id; }}

    void Awake()
    {
        // Created in Awake so that listeners added in other components' Start find it.
        OnAnimationEnd = new UnityEvent();

        length = icons.Length;
    }

    void Update()
    {

        if (length == 0)
            return;
        for (int j = 0; j < length; j++)
        {
            icons[j].color = new Color(1f, 1f, 1f, iconsAlpha);
        }            
    }

    public void Display(int card_id)
    {
		_card_id = card_id;

		// An id below 1 hides the slot and returns without raising OnAnimationEnd.
		if (card_id < 1) {
			Icon.gameObject.SetActive(false);
			return;
		}
		Icon.gameObject.SetActive (true);
        var img1 = Utils.Clone(Icon, this.transform, false, false);

        Icon.gameObject.SetActive(false);

        var loader = new ChildrenAssetLoader();

        // From bundled resources, the parent is the big or small portrait bundle and the child is
        // the card path; otherwise both names are the card path.
        if (AssetBundleManager.LoadingDataResources)
        {
            loader.parentName = Utility.GetBundleName(isBig ? Utility.BundleList.SPR_LIP_BIG : Utility.BundleList.SPR_LIP_SMALL);
            loader.childrenName = isBig ? CardPaths.BigPortrait(card_id) : CardPaths.SmallIcon(card_id);
        }
        else
        {
            loader.parentName = isBig ? CardPaths.BigPortrait(card_id) : CardPaths.SmallIcon(card_id);
            loader.childrenName = isBig ? CardPaths.BigPortrait(card_id) : CardPaths.SmallIcon(card_id);
        }

        loader.LoadCompCallbackSprite = (asset) =>
        {
            img1.sprite = asset;
            img1.color = new Color(1, 1, 1, 0);

            DOTween.Sequence()
                .Insert(0.0f, Icon.DOFade(0.0f, switchDuration))
                .Insert(0.0f, img1.DOFade(1.0f, switchDuration))
                .OnComplete(() => {
                    Icon.sprite = img1.sprite;
                    Icon.color = Color.white;
                    Destroy(img1.gameObject);
                    img1 = null;

                    OnAnimationEnd.Invoke();

                    Icon.gameObject.SetActive(true);
                })
                .Play();
        };
        AssetBundleManager.Instance.LoadAssetStorage(loader);

        // Restarting at 0 and tweening to 1 fades in the extra images over switchDuration through
        // Update.
        iconsAlpha = 0f;
        DOTween.To(() => iconsAlpha, (value) => iconsAlpha = value, 1.0f, switchDuration);
    }

    public void OnDisable()
    {
        if (Icon != null) { Icon.sprite = null; }
    }
}
