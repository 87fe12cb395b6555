/*
 * Repeatedly fades an Image out while enlarging it. A looping timer's ratio drives alpha from 1 to
 * 0 and scale from 1 to maxScale, and both snap back when the timer wraps.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Util
{
	public class SimpleLoopAddAlpha : MonoBehaviour {
		public Image loopImage;
		public float loopTime = 1.0f;
		public float maxScale = 1.2f;

		ELMERIA.Util.DeltaTimer deltaTimer = new ELMERIA.Util.DeltaTimer();
		// Use this for initialization
		void Start () {
			deltaTimer.SetLoop(true);
			// SetLoop comes before Set, and Set leaves the loop setting untouched, so it stays in
			// effect.
			deltaTimer.Set(0, 1, loopTime);
		}
		
		// Update is called once per frame
		void Update () {
			
			deltaTimer.Update(Time.deltaTime);
			var col = loopImage.color;
			col.a = 1.0f - deltaTimer.GetCurrentTimeRatio();
			loopImage.color = col;

			// Example: a ratio of 0.5 with maxScale 1.2 gives a scale of 1.1.
			var scale = 1.0f + (deltaTimer.GetCurrentTimeRatio()*(maxScale-1.0f));
			loopImage.rectTransform.localScale = new Vector3(scale, scale, 1.0f);
		}
	}
}
