/*
 * Pulses an Image: on enable, alpha and scale are reset to their minimums and two DeltaTimers are
 * set to run from minimum to maximum over time seconds. Each frame the timers advance by
 * Time.deltaTime and their current values are written back to the image. Scale is animated only
 * when useScale is set.
 */
using ELMERIA.Util;
using static ELMERIA.Util.Utility;
using System;
using UnityEngine;
using UnityEngine.UI;

public class AlphaLoop : MonoBehaviour {

	public Image target;
	[Range(0, 1)]
	public float minAlpah;
	[Range(0, 1)]
	public float maxAlpah = 1;

	[Range(0.01f, 3)]
	public float time = 0.75f;

	public bool useScale = false;
	[Range(0, 10)]
	public float minScale = 1f;
	[Range(0, 10)]
	public float maxScale = 1.5f;

	DeltaTimer colorTimer = new DeltaTimer();
	DeltaTimer scaleTimer = new DeltaTimer();

	void OnEnable ()
	{
		// Falls back to an Image on this object; if there is none, Update returns early on every
		// frame.
		if ( target == null ) {
			target = GetComponent<Image> ();

			if ( target == null ) {
				return;
			}
		}

		
		target.color = InAny.ChangeAlpha ( target.color, minAlpah );
		// Scale is reset even when useScale is off, so minScale always applies.
		target.rectTransform.localScale = new Vector3 ( minScale, minScale, 1f );

		if ( useScale == false ) {
			colorTimer.SetRoot ( true );
		} else {
			colorTimer.SetLoop ( true );
			scaleTimer.SetLoop ( true );
		}

		colorTimer.Set ( minAlpah, maxAlpah, time, true );
		scaleTimer.Set ( minScale, maxScale, time, true );
	}

	void Update () {

		if ( target == null ) {
			return;
		}

		colorTimer.Update ( Time.deltaTime );
		target.color = InAny.ChangeAlpha ( target.color, colorTimer.GetCurrentValue () );

		if ( useScale == true ) {
			scaleTimer.Update ( Time.deltaTime );
			target.rectTransform.localScale = new Vector3 ( scaleTimer.GetCurrentValue (), scaleTimer.GetCurrentValue (), 1f );
		}
	}
}
