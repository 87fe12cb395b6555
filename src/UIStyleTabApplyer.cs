/*
 * Paints the Image with the selected or unselected sprite and color according to Status, leaving
 * the sprite alone when IgnoreSprites is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStyleTabApplyer : UIStyleApplyer<UIStyleTab>
{
	public bool Status
	{
		get;
		set;
	}

	public override void Apply (UIStyleTab style)
	{
		Image img = GetComponent<Image>();
		if (!style.IgnoreSprites)
			img.sprite = (Status ? style.SelectedSprite : style.UnselectedSprite);
		img.color = (Status ? style.SelectedColor : style.UnselectedColor);
	}
}
