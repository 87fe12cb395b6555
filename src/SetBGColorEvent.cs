/*
 * Tweens the main camera's background colour to the target over duration from the first update;
 * Complete jumps to the final colour.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class SetBGColorEvent : Event {
	public Color target;
	Camera camera;
	Tweener colorChange;

	public SetBGColorEvent(Color target, float duration) : base() {
		this.target = target;
		this.duration = duration;
		// Camera.main is looked up when the event is constructed, during Parse.
		camera = Camera.main;
	}

	public override void Update(float deltaTime) {
		if (currentTime == 0) {
			colorChange = DOTween.To (()=>camera.backgroundColor, (c)=>camera.backgroundColor = c, target, duration);
		}
		base.Update (deltaTime);
	}

	public override void Complete () {
		try {
			colorChange.Complete ();
		}catch (Exception){}
		base.Complete ();
	}
}
