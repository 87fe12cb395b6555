/*
 * Pins a UI element in place. Start records its world position and derives a size from the
 * parent's rect, and every frame resets that position and optionally reapplies the width or
 * height.
 */
using UnityEngine;

public class DontMove : MonoBehaviour {

	Vector3 initialPos;
	RectTransform rect,parentRect;
	public bool restrictWidth,restrictHeight;
	public float customRelativeWidth,customRelativeHeight;
	float width,height;

	// Use this for initialization
	void Start () {
		rect = gameObject.GetComponent<RectTransform>();
		parentRect = rect.parent.gameObject.GetComponent<RectTransform>();
		initialPos = transform.position;
		// Relative factor of the parent's size, e.g. a parent 800 wide with customRelativeWidth
		// 0.5 gives 400.
		width = parentRect.rect.width * customRelativeWidth;
		height = parentRect.rect.height * customRelativeHeight;
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = initialPos;
		if (restrictWidth) {
			rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,width);
		}
		if (restrictHeight) {
			rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,height);
		}
	}
}
