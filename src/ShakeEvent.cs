/*
 * Shakes a RectTransform. On the first update it records the current positions and starts a chain
 * of short random tweens whose size ramps up from zero. When elapsed time reaches duration, it
 * kills the chain and restores the positions. Three static UnityEvents, shared by all instances,
 * signal the warning, start and end.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class ShakeEvent : Event {
	public RectTransform target;
	float strength;
	float currentStrength;
	Vector3 pos,lpos;
	Tweener shake;
	/// <summary>
	/// Steps per duration: each random move lasts duration/frequency, e.g. 2 seconds at 50 gives
	/// 0.04 seconds.
	/// </summary>
	float frequency = 50f;

	public ShakeEvent(RectTransform t, float str, float dur, float frequency = 50f) : base () {
		target = t;
		duration = dur;
		strength = str;
		if (frequency != 0) {
			this.frequency = frequency;
		}
	}

	public static ShakeEventEvent ShakeWarning = new ShakeEventEvent();
	public static ShakeEventEvent ShakeStart = new ShakeEventEvent();
	public static ShakeEventEvent ShakeEnd = new ShakeEventEvent();

	public override void Update(float deltaTime) {
		if (currentTime == 0) {
			Debug.Log ("========FIRE========");
			ShakeWarning.Invoke (target);
			CompleteUpdate ();
		}
		// Ends the shake itself, calling base.Complete directly rather than the override.
		if (currentTime >= duration) {
			shake.Kill ();
			ShakeEnd.Invoke (target);
			target.localPosition = lpos;
			target.anchoredPosition = pos;
			Debug.Log ("Finished shaking");
			base.Complete ();
		}
		base.Update (deltaTime);
	}

	private void CompleteUpdate() {
		Debug.Log ("========COMPLETE========");
		ShakeStart.Invoke (target);
		var randv = new Vector3 ();
		// Recorded before any tween moves the target, so both can be restored at the end.
		pos = target.anchoredPosition;
		lpos = target.localPosition;

		//this declaration is so that the function can be recursive
		TweenCallback shakeTween = null;

		// Each step picks a random direction, scales it to currentStrength and tweens toward the
		// recorded position plus that offset. On finishing, it starts the next step, so the chain
		// runs until shake is killed.
		shakeTween = () => {
		   randv = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f),0);
			randv *= currentStrength/(randv.magnitude);
			shake = DOTween.To(()=>target.anchoredPosition, (p)=>{target.anchoredPosition=p; target.localPosition = (Vector3)p + lpos;}, (Vector2)(randv + pos), duration/frequency).SetEase(Ease.InOutSine).
				OnComplete(()=>{
					Canvas.ForceUpdateCanvases();
					shakeTween();
				});
		};
		currentStrength = 0;
		// Ramps currentStrength from 0 to strength over duration; the second tween targets the
		// same value, so strength then holds.
		DOTween.Sequence().Append(DOTween.To(()=>currentStrength,(v)=>currentStrength=v,strength,duration)).Append(DOTween.To(()=>currentStrength,(v)=>currentStrength=v,strength,duration)).Play();
		shakeTween ();

		Debug.Log ("Shake, run and roll");
	}

	/// <summary>
	/// Does not call base.Complete, so active stays as it was.
	/// </summary>
	public override void Complete() {
		shake.Kill ();
		ShakeEnd.Invoke (target);
		target.localPosition = lpos;
		target.anchoredPosition = pos;
		Debug.Log ("Finished shaking");
	}

	public class ShakeEventEvent : UnityEvent<Transform> {}

	private Vector3 randVector() {
		var rv = new Vector3(UnityEngine.Random.Range(-1.0f,1.0f),UnityEngine.Random.Range(-1.0f,1.0f),0);
		//normalize rv and then multiply by the strength
		rv = rv * strength/(rv.magnitude);
		Debug.Log(rv);
		return rv;
	}
}
