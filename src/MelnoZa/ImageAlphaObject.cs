/*
 * Fades a set of images in, one after another. Awake makes one timer per image. EventStart gives
 * image i a delay of i times oneDelayTime, followed by an eased rise to full alpha over
 * alphaUpTime. Update writes each timer's value into its image's alpha until every timer has
 * ended, then goes idle. SetAlpha sets all images at once without touching the timers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace melnoZa
{
	public class ImageAlphaObject : MonoBehaviour
	{
		[SerializeField]
		private Image[] animationImageObject = null;
		[SerializeField]
		private float oneDelayTime = 0.1f;
		[SerializeField]
		private float alphaUpTime = 0.5f;

		private int objectLength = 0;
		private OneEventObject[] objectTimers = null;

		public enum EventCondition
		{
			Idle,
			Delay,
			AlphaUp,
			End,
		}
		private EventCondition eventCondition = EventCondition.Idle;

		public class OneEventObject
		{
			private EventCondition eventCondition = EventCondition.Idle;
			//	経過時間
			public ELMERIA.Util.Bezier.Timer eventTimer = new ELMERIA.Util.Bezier.Timer();
			private float alphaTime = 0f;

			public void EventStart(float delay, float alpha)
			{
				alphaTime = alpha;
				// The delay phase uses the timer only to measure time; its value is never shown,
				// because NowValue returns 0 during Delay.
				eventTimer.Set(0f, 10f, delay, ELMERIA.Util.Bezier.Linear, true);
				eventCondition = EventCondition.Delay;
			}

			public void EventUpdate(float deltaTime)
			{
				if(eventCondition == EventCondition.Idle || eventCondition == EventCondition.End)
				{
					return;
				}

				if(eventCondition == EventCondition.Delay)
				{
					eventTimer.Update(deltaTime);
					if(eventTimer.IsEndTime())
					{
						// The same timer is reused for the fade, from 0 to 1. Example: image 2,
						// with a 0.1 delay step and a 0.5 fade, starts fading after about 0.2 s
						// and is opaque after about 0.7 s.
						eventTimer.Set(0f, 1f, alphaTime, ELMERIA.Util.Bezier.EaseOut, true);
						eventCondition = EventCondition.AlphaUp;
					}
				}
				else if(eventCondition == EventCondition.AlphaUp)
				{
					eventTimer.Update(deltaTime);
					if(eventTimer.IsEndTime())
					{
						eventCondition = EventCondition.End;
					}
				}
			}

			public float NowValue
			{
				get
				{
					// End still reads the timer, so a finished image keeps its last fade value
					// instead of dropping to 0.
					if(eventCondition == EventCondition.AlphaUp || eventCondition == EventCondition.End)
					{
						return eventTimer.Get();
					}
					return 0f;
				}
			}

			public bool IsEnd
			{
				get
				{
					return eventCondition == EventCondition.End;
				}
			}
		}

		void Awake()
		{
			// Marks the object as not editable in the Inspector.
			gameObject.hideFlags = HideFlags.NotEditable;

			objectLength = animationImageObject.Length;
			objectTimers = new OneEventObject[objectLength];
			for(int i = 0; i < objectLength; i++)
			{
				objectTimers[i] = new OneEventObject();
			}
		}

		void Update()
		{
			if(eventCondition == EventCondition.Idle)
			{
				return;
			}

			float deltaTime = Time.deltaTime;
			bool allEnd = true;
			for(int i = 0; i < objectLength; i++)
			{
				objectTimers[i].EventUpdate(deltaTime);
				// While a fade runs, alpha is rewritten every frame from the timer, replacing any
				// SetAlpha value; the color channels are forced to white.
				animationImageObject[i].color = new Color(1f, 1f, 1f, objectTimers[i].NowValue);

				if(objectTimers[i].IsEnd == false)
				{
					allEnd = false;
				}
			}

			if(allEnd)
			{
				eventCondition = EventCondition.Idle;
			}
		}

		public void EventStart()
		{
			for(int i = 0; i < objectLength; i++)
			{
				objectTimers[i].EventStart((float)i * oneDelayTime, alphaUpTime);
				animationImageObject[i].gameObject.SetActive(true);
			}
			// Any state other than Idle makes Update run; AlphaUp here only marks the sequence as
			// running.
			eventCondition = EventCondition.AlphaUp;
		}

		public void SetAlpha(float alpha)
		{
			alpha = Mathf.Clamp(alpha, 0f, 1f);
			for(int i = 0; i < objectLength; i++)
			{
				animationImageObject[i].color = new Color(1f, 1f, 1f, alpha);
			}
		}
	}
}
