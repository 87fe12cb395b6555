/*
 * Runs the same fade-and-grow loop on a SpriteRenderer while keeping its colour, by multiplying
 * the fade into the base colour's alpha. tempColor remembers the colour this script last wrote, so
 * a colour change made elsewhere becomes the new base.
 */
using UnityEngine;

namespace Util
{
	public class SimpleLoopAddAlphaSpriteRenderer : MonoBehaviour 
	{
		public SpriteRenderer loopImage;
		Color baseColor;
		Color tempColor;
		public float loopTime = 1.0f;
		public float maxScale = 1.2f;
		
		ELMERIA.Util.DeltaTimer deltaTimer = new ELMERIA.Util.DeltaTimer();
		// Use this for initialization
		void Start () {
			baseColor = loopImage.color;
			deltaTimer.SetLoop(true);
			deltaTimer.Set(0, 1, loopTime);
		}
		
		// Update is called once per frame
		void Update () {
			// A mismatch means something else set the colour since the last frame, so that colour
			// is taken as the new base.
			if(tempColor != loopImage.color)
			{
				baseColor = loopImage.color;
			}

			deltaTimer.Update(Time.deltaTime);
			var col = tempColor;
			col.a = 1.0f - deltaTimer.GetCurrentTimeRatio();
			// Example: a base alpha of 0.8 at ratio 0.25 gives 0.8 * 0.75 = 0.6.
			loopImage.color = new Color(baseColor.r, baseColor.g, baseColor.b, baseColor.a*col.a);

			var scale = 1.0f + (deltaTimer.GetCurrentTimeRatio()*(maxScale-1.0f));
			loopImage.transform.localScale = new Vector3(scale, scale, 1.0f);

			tempColor = loopImage.color;
		}
	}
}
