/*
 * Zero-duration event whose effect lives in Complete: the first timed update makes the target
 * image transparent.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HideImgEvent : Event {
	public NovelImage targetImage;

	public HideImgEvent(NovelImage img) : base() {
		targetImage = img;
		duration = 0;
	}

	public override void Complete() {
		targetImage.GetComponent<Image> ().color = Color.clear;
		base.Complete ();
	}
}
