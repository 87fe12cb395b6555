/*
 * Animates an Image's alpha with a timer whose value is on a 0–255 scale and divided by 255. When
 * the timer reports ended, it is set again: from startValue to endValue when useRoot is on, or
 * with its last ends swapped otherwise. That gives either a repeating fade or a back-and-forth.
 */
using UnityEngine;
using UnityEngine.UI;
using Priratix;

namespace EffectSource
{
	public class GashaLoopAlpha : MonoBehaviour {
		public float loopTime;
		public float startValue;
		public float endValue;
		public Image image;
		public bool useRoot;
		public bool awakePlay = true;

		bool startSwitch=true;

		DeltaTimer timer = new DeltaTimer();

		void Awake()
		{
			timer.Set(startValue, endValue, loopTime, true);
			startSwitch = awakePlay;
		}
		void Update () {
			if(!startSwitch) return;
			timer.Update(Time.deltaTime);

			if(timer.IsEnd() == true)
			{
				if(useRoot)
				{
					timer.Set(startValue, endValue, loopTime, true);
				}
				else
				{
					timer.Set(timer.GetEndValue(), timer.GetStartValue(), loopTime, true);
				}
				timer.Start();
			}
			Color col = image.color;
			col.a = timer.GetCurrentValue()/255.0f;
			image.color = col;
		}

		public void Play()
		{
			startSwitch = true;
			timer.Set(startValue, endValue, loopTime, true);
		}
		public void Stop()
		{
			startSwitch = false;
		}
		public void Pause()
		{
			// Toggles rather than only pausing, so a second call resumes.
			startSwitch = !startSwitch;
		}
	}
}
