/*
 * Crossfades an image from its current sprite to one of a new small and big sprite pair. Switch
 * hands back the pair it held and, when given a new pair, animates to it; busy stays true while a
 * fade runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PartyIcon : MonoBehaviour
{
    public Sprite smallImage;
    public Sprite bigImage;
    public bool isBig;

    Image img;

    public float switchDuration { get; set; }

    public bool busy { get; protected set; }

    void Start()
    {
        img = GetComponent<Image>();
        busy = false;
    }

    /// <summary>
    /// Passing null only empties the pair, which lets a caller take the sprites without animating.
    /// </summary>
    public Sprite[] Switch(Sprite[] imgs)
    {
        var replacements = new Sprite[] { smallImage, bigImage };
        smallImage = null;
        bigImage = null;

        if (imgs != null)
            Animate(imgs);
        
        return replacements;
    }

    void Animate(Sprite[] imgs)
    {
        if (busy)
            return;
        busy = true;
        var img1 = GetComponent<Image>();
        // A clone under the same parent fades in while the original fades out; on completion the
        // original takes the clone's sprite at full opacity and the clone is destroyed.
        var clone = Utils.CloneObject(this.gameObject, this.transform.parent, false, false);
        var img2 = clone.GetComponent<Image>();

        smallImage = imgs[0];
        bigImage = imgs[1];

        img2.sprite = isBig ? bigImage : smallImage;



        img2.color = new Color(1, 1, 1, 0);

        DOTween.Sequence()
            .Insert(0.0f, img1.DOFade(0.0f, switchDuration))
            .Insert(0.0f, img2.DOFade(1.0f, switchDuration))
            .OnComplete(() => { 
                    img1.sprite = img2.sprite;
                    img1.color = Color.white;
                    Destroy(clone);
                    busy = false;
                })
            .Play();
    }
}
