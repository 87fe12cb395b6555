/*
 * On its first update, starts a DOTween that moves the target Image's alpha to the given value
 * over duration while keeping its RGB. Complete jumps that tween to its end before deactivating.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FadeEvent : Event {
	GameObject target;
	float alpha;
	Tweener alphaChange;

	public FadeEvent(GameObject target, float alpha, float duration) : base() {
		this.target = target;
		this.alpha = alpha;
		this.duration = duration;
	}

	public override void Update(float deltaTime) {
		if (currentTime == 0) {
			var img = target.GetComponent<Image> ();
			var c = img.color;
			c.a = alpha;
			alphaChange = img.DOColor (c, duration);
		}
		base.Update (deltaTime);
	}

	public override void Complete () {
		try{
			alphaChange.Complete ();
		}catch (Exception) {}
		base.Complete ();
	}
}
