/*
 * Copies a UIStyleButton onto this object's Image and Animator and the first Text found in it or
 * its children.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStyleButtonApplyer : UIStyleApplyer<UIStyleButton>
{
    public override void Apply(UIStyleButton style)
    {
        var img = GetComponent<Image>();
        if (img != null)
        {
            // A null sprite keeps the current one, but the tint is always applied.
            if (style.Image != null)
            {
                img.sprite = style.Image;
            }
            img.color = style.ImageColor;
        }

        if (style.AnimController != null)
        {
            // An Animator is expected whenever the style carries a controller.
            var anim = GetComponent<Animator>();
            anim.runtimeAnimatorController = style.AnimController;
        }

        // GetComponentInChildren checks this object first, and the first match wins.
        Text text = GetComponentInChildren<Text>();
        if (text != null)
        {
            text.font = style.font;
            text.fontStyle = style.fontStyle;
            text.color = style.fontColor;
            // Best fit lets the label shrink to fit after the new font is set.
            text.resizeTextForBestFit = true;
        }
    }
}
