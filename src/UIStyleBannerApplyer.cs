/*
 * Shows a banner as highlighted or not by tweening its scale and Image color to the style's hilite
 * or lowlite values. ApplyFast sets the same values at once.
 */
using UnityEngine;
using DG.Tweening;

public class UIStyleBannerApplyer : UIStyleApplyer<UIStyleBanner> {

	[HideInInspector]
	public bool onLoad = false;

	bool hilite;
	public bool Hilite
	{
		get{ return hilite; }
		// Each assignment reapplies StyleData, so setting the value starts the tween.
		set{
			this.hilite = value;
			Apply(this.StyleData);
		}
	}

	public bool InitialHilite;

	public override void Apply(UIStyleBanner style)
	{
		// While onLoad is set, both apply methods make the image clear and leave the scale as it
		// is.
		if (onLoad)
		{
			GetComponent<UnityEngine.UI.Image>().color = Color.clear;
			return;
		}
		Vector2 args;
		Color color;
		if (Hilite)
		{
			args = style.HiliteScale;
			color = style.HiliteColor;
		} else
		{
			args = style.LowliteScale;
			color = style.LowliteColor;
		}

		// Both tweens use the same TransitionDuration, so size and color change together.
		transform.DOScale(args, style.TransitionDuration);
		GetComponent<UnityEngine.UI.Image>().DOColor(color, style.TransitionDuration);
	}

	public void ApplyFast(UIStyleBanner style)
	{
		if (onLoad)
		{
			GetComponent<UnityEngine.UI.Image>().color = Color.clear;
			return;
		}
		Vector2 args;
		Color color;
		if (Hilite)
		{
			args = style.HiliteScale;
			color = style.HiliteColor;
		} else
		{
			args = style.LowliteScale;
			color = style.LowliteColor;
		}

		// Sets the values directly, with no tween.
		GetComponent<UnityEngine.UI.Image>().color = color;
		transform.localScale = args;
	}
}
