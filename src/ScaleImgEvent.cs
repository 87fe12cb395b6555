/*
 * Tweens the image's transform scale to the target over duration, starting on the first update;
 * Complete finishes that tween at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScaleImgEvent : Event {
	public NovelImage targetImage;
	private int spriteID;
	private Vector2 targetScale;
	private Tweener scaleImg;

	public ScaleImgEvent(int spr, NovelImage img, Vector2 scale, float dur) : base() {
		spriteID = spr;
		targetScale = scale;
		duration = dur;
		targetImage = img;
	}

	public override void Update(float deltaTime) {
		// Captured before base.Update advances currentTime, after which the zero check would fail.
		var old = currentTime == 0;
		base.Update(deltaTime);
		if (old) {
			Debug.Log ("Scaling to" + targetScale);
			scaleImg = targetImage.gameObject.transform.DOScale (targetScale, duration);
		}
	}

	public override void Complete() {
		try{
			scaleImg.Complete();
		}catch (Exception) {}
		base.Complete ();
	}
}
