/*
 * Drives a Scrollbar's size as a gauge: FillTo tweens at a constant speed and SetTo jumps.
 */
using UnityEngine;
using DG.Tweening;

public class UIGauge : MonoBehaviour {

	public float speed;

	UnityEngine.UI.Scrollbar bar;

	public void FillTo(float value)
	{
		if (bar == null) bar = this.GetComponent<UnityEngine.UI.Scrollbar>();
		// Duration is the distance divided by speed, e.g. going from 0.2 to 0.8 at speed 2 takes
		// 0.3 s.
		DOTween.To(()=>bar.size, x=> bar.size = x, value, Mathf.Abs(value - bar.size) / speed);
	}

	public void SetTo(float value)
	{
		if (bar == null) bar = this.GetComponent<UnityEngine.UI.Scrollbar>();
		bar.size = value;
	}
}
