/*
 * Represents one image of a slideshow. It tweens to a target's position and scale, raises or
 * lowers its canvas sorting order along with a highlight style, and changes its sprite in two
 * steps. SetSprite stores a reference and marks the image as loading, and Apply later copies the
 * reference's value to the Image, so Apply has to follow SetSprite.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class SlideshowElement : MonoBehaviour {
	private static int SORT_HIGH = 1;
	private static int SORT_LOW = 0;

	[HideInInspector]
	public ELMERIA.Util.Reference<Sprite> sprite;

	/// <summary>
	/// Position and scale tween over the same duration, but only the move reports completion
	/// through callback.
	/// </summary>
	public void MoveTo(Transform target, float duration, TweenCallback callback = null){
		this.transform.DOMove(target.position,duration).OnComplete(callback);
		this.transform.DOScale(target.localScale,duration);
		Canvas c = this.GetComponent<Canvas>();
	}

	/// <summary>
	/// A sorting order of 1 draws this element above elements at 0, and the style applier animates
	/// the change over duration.
	/// </summary>
	public void Hilite(float duration){
		this.GetComponent<Canvas>().sortingOrder = SORT_HIGH;
		UIStyleBannerApplyer applyer = this.gameObject.GetComponent<UIStyleBannerApplyer>();
		applyer.StyleData.TransitionDuration = duration;
		applyer.Hilite = true;
	}

	public void Lowlite(float duration){
		this.GetComponent<Canvas>().sortingOrder = SORT_LOW;
		UIStyleBannerApplyer applyer = this.gameObject.GetComponent<UIStyleBannerApplyer>();
		applyer.StyleData.TransitionDuration = duration;
		applyer.Hilite = false;
	}

	/// <summary>
	/// Without a style applier, the image is made transparent until Apply sets it back to white.
	/// </summary>
	public void SetSprite(ELMERIA.Util.Reference<Sprite> sprite){
		this.sprite=sprite;
		if(this.GetComponent<UIStyleBannerApplyer>() != null){
			this.GetComponent<UIStyleBannerApplyer>().onLoad = true;
		} else {
			this.GetComponent<Image>().color = Color.clear;
		}
	}
	public void Apply(){
		this.GetComponent<Image>().sprite = sprite.value;
		if(this.GetComponent<UIStyleBannerApplyer>() != null){
			this.GetComponent<UIStyleBannerApplyer>().onLoad = false;
		} else {
			this.GetComponent<Image>().color = Color.white;
		}
	}

	public void Show(){
		this.GetComponent<Image>().enabled = true;
	}

	public void Hide(){
		this.GetComponent<Image>().enabled = false;
	}

	public void SetDbgTxt(string txt){
		this.GetComponentInChildren<Text>().text = txt;
	}

	/// <summary>
	/// Works like Hilite or Lowlite but with zero duration, and ApplyFast applies the style
	/// immediately.
	/// </summary>
	public void liteFast(bool high){
		this.GetComponent<Canvas>().sortingOrder = high ? SORT_HIGH : SORT_LOW;
		UIStyleBannerApplyer applyer = this.gameObject.GetComponent<UIStyleBannerApplyer>();
		applyer.StyleData.TransitionDuration = 0;
		applyer.Hilite = high;
		applyer.ApplyFast(applyer.StyleData);
	}
}
