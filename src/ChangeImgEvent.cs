/*
 * Swaps one image for another on its first update: the source becomes fully transparent, the
 * target opaque white, and the target takes the source's world position. The event then lasts one
 * second.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChangeImgEvent : Event {
	public NovelImage sourceImage;
	public NovelImage targetImage;

	public ChangeImgEvent(NovelImage src, NovelImage trg) : base() {
		sourceImage = src;
		targetImage = trg;
		duration = 1;
	}

	public override void Update (float deltaTime) {
		if (currentTime == 0) {//initialize
			var src = sourceImage.GetComponent<Image>();
			var trg = targetImage.GetComponent<Image> ();
			Debug.Log ("Switching " + src + " with " + trg);
			src.color = Color.clear;
			trg.color = Color.white;
			targetImage.transform.position = sourceImage.transform.position;
		}
		base.Update (deltaTime);
	}
}
