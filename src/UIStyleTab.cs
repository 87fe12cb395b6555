/*
 * Tab appearance per state: sprite and color when selected and when not.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStyleTab : UIStyle
{
	public Sprite UnselectedSprite;
	public Sprite SelectedSprite;
	public bool IgnoreSprites = false;
	public Color UnselectedColor = Color.white, SelectedColor = Color.white;
}
