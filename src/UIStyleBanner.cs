/*
 * Serializable banner style: highlight and lowlight scale and color, plus transition duration.
 */
using UnityEngine;

[System.SerializableAttribute]
public class UIStyleBanner : UIStyle {
	public Vector2 HiliteScale;
	public Color HiliteColor;

	public Vector2 LowliteScale;
	public Color LowliteColor;

	public float TransitionDuration;
}
