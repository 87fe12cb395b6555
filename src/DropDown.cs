/*
 * Expandable panel that animates its LayoutElement's minHeight with DOTween, between the height
 * read in Start and the content's preferred height plus that height. ToggleExpansion ignores calls
 * while an animation runs. expanded flips when a toggle starts, so Expanded reports the target
 * state. A LayoutElement is needed on the same object.
 */
using UnityEngine;
using UnityEngine.UI;


using DG.Tweening;

public class DropDown : MonoBehaviour
{
	public RectTransform content;
	public float ExpansionDuration = 1f;
	float MinHeight;
	bool expanded = false;
	bool busy = false;
	float minHeightWithHack;

	public Image bg;
	public Sprite normal_sprite;
	public Sprite hard_sprite;

	public bool Expanded {
		get {
			return expanded;
		}
	}

	void Start()
	{
		minHeightWithHack = MinHeight = GetComponent<LayoutElement> ().minHeight;
	}

	public void SetBG (bool is_normal)
	{
		if (is_normal) {
			bg.sprite = normal_sprite;
		} else {
			bg.sprite = hard_sprite;
		}
	}

	public void ToggleExpansion()
	{
		if(busy) return;
		busy = true;

		expanded = ! expanded;
		// Axis 1 is vertical; a content preferred height of 300 with a minimum of 80 expands to
		// 380.
		float newHeight = expanded ? LayoutUtility.GetPreferredSize (content, 1) + minHeightWithHack : MinHeight;
		LayoutElement le = GetComponent<LayoutElement> ();
		DOTween.To (()=> le.minHeight, h => le.minHeight = h, newHeight, ExpansionDuration).OnComplete(()=> busy = false);
	}
}
