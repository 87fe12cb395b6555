/*
 * Draws an integer as a row of digit Images and runs it through a small state machine.
 * InstanceCount starts CountUp, where a DeltaTimer runs from 0 to the value over countUpTime. Wait
 * then holds for waitTime. End fades alpha and raises the number by up to endAddY over
 * alphaEndTime, then sets Idle and deactivates the GameObject. IsUse is true in every state but
 * Idle, which tells DamageNumberManager whether the object can be reused.
 */
using UnityEngine;
using UnityEngine.UI;
using ELMERIA.Util;

namespace DamageEffect
{
	public class DamageObject : MonoBehaviour
	{
		/// <summary>
		/// Size of the number array; indexes 0 to 9 match the drawScore % 10 lookup in SetScore.
		/// </summary>
		public int NumberSize
		{
			get
			{
				return 10;
			}
		}

		public bool IsUse
		{
			get
			{
				return (this.eventCondition != EventCondition.Idle);
			}
		}

		[SerializeField, Header("Instance Object")]
		GameObject instancePrefab;
		private int value;

		[SerializeField, Header("number")]
		Sprite zero;
		[SerializeField]
		Sprite one;
		[SerializeField]
		Sprite two;
		[SerializeField]
		Sprite three;
		[SerializeField]
		Sprite four;
		[SerializeField]
		Sprite five;
		[SerializeField]
		Sprite six;
		[SerializeField]
		Sprite seven;
		[SerializeField]
		Sprite eight;
		[SerializeField]
		Sprite nine;
		Sprite[] number;

		/// <summary>
		/// Slots are filled from the last one as the ones digit, so there must be at least as many
		/// slots as the longest value has digits.
		/// </summary>
		[SerializeField]
		Image[] instanceNumber;
		[SerializeField]
		CanvasGroup canvasGroup;

		public enum EventCondition
		{
			Idle,
			CountUp,
            Wait,
			End
		}

        // target
        RectTransform baseCanvas;
        Camera targetCamera;
        Transform targetTransform;
		EventCondition eventCondition;
		ELMERIA.Util.DeltaTimer eventTimer = new ELMERIA.Util.DeltaTimer();
        Vector2 targetPoint = new Vector2();

		[SerializeField]
		float space = 1f;
        /// <summary>
        /// Left edge of the centred row: startX = -valueLength * space / 2. For 123 with space 1,
        /// startX is -1.5 and the digits sit at -1.5, -0.5 and 0.5.
        /// </summary>
        float startX;
		[SerializeField, Range(0f, 5f)]
		float countUpTime = 1f;
		[SerializeField]
		float waitTime = 0.5f;
		[SerializeField]
		float alphaEndTime = 0.5f;
        [SerializeField]
        float endAddY = 10f;

		int valueLength = 1;
        private RectTransform myPoint = new RectTransform();

		// Use this for initialization
		private void Awake()
		{
			this.myPoint = this.GetComponent<RectTransform>();
			this.hideFlags = HideFlags.NotEditable;
			
			// If any digit sprite is missing, ObjectSetUp is skipped and the slots keep their
			// scene positions.
			if (!this.SetAllNumber())
			{
				return;
			}

			this.ObjectSetUp();
		}

		private void LateUpdate()
        {
        }

        // Update is called once per frame
        private void Update ()
		{
			if (this.eventCondition == EventCondition.Idle)
            {
				return;
            }

			float deltaTime = Time.deltaTime;

			// Only one phase runs per frame; each phase method itself switches to the next state
			// when its timer ends.
			switch (this.eventCondition)
			{
				case EventCondition.CountUp:	this.CountUpdate(deltaTime);	break;
				case EventCondition.Wait:		this.WaitUpdate(deltaTime);		break;
				case EventCondition.End:		this.EndUpdate(deltaTime);		break;
			}
		}

		public void SetPoint(Vector2 point)
		{
			this.myPoint.anchoredPosition = point;
            // targetPoint is kept as the base for the rise in EndUpdate, which moves
            // anchoredPosition away from it.
            this.targetPoint = point;
		}

		public void SetTargetTransform(Camera targetCamera, Transform target, RectTransform baseCanvas)
        {
            this.targetCamera = targetCamera;
            this.targetTransform = target;
			this.baseCanvas = baseCanvas;
			this.Update();
        }

		public void InstanceCount(int value)
		{
			this.value = value;
			this.valueLength = this.value.ToString().Length;
			this.startX = -valueLength * space * 0.5f;

			// The timer is reused for every phase; here it counts from 0 to value, so the shown
			// number climbs over countUpTime.
			this.eventTimer.Set(0, value, countUpTime);
			this.eventCondition = EventCondition.CountUp;
			this.canvasGroup.alpha = 1.0f;

			for (int i = 0; i < this.instanceNumber.Length; i++)
			{
				// Digits stay hidden until SetScore shows the needed slots on the next CountUp
				// frame.
				this.instanceNumber[i].gameObject.SetActive(false);
			}
		}

		public void ColorChange(Color color)
		{
			for (int i = 0; i < this.instanceNumber.Length; i++)
			{
				this.instanceNumber[i].color = color;
			}
		}

		private void ObjectSetUp()
		{
			Vector3 point = Vector3.zero;

			for (int i = 0; i < instanceNumber.Length; i++)
			{
				this.instanceNumber[i].rectTransform.anchoredPosition = point;
				this.instanceNumber[i].gameObject.SetActive(false);
				// Lays the slots out left to right, space apart, from x = 0. SetScore later
				// repositions each slot it shows.
				point.x += space;
			}
		}

		private bool SetAllNumber()
		{
			this.number = new Sprite[this.NumberSize];

			// The && chain stops at the first null sprite, so later sprites are not stored once
			// one is missing.
			if (SetNumber(0, this.zero) &&
				SetNumber(1, this.one) &&
				SetNumber(2, this.two) &&
				SetNumber(3, this.three) &&
				SetNumber(4, this.four) &&
				SetNumber(5, this.five) &&
				SetNumber(6, this.six) &&
				SetNumber(7, this.seven) &&
				SetNumber(8, this.eight) &&
				SetNumber(9, this.nine))
			{
				return (true);
			}
			else
			{
				return (false);
			}
		}

		private void CountUpdate(float deltaTime)
		{
			this.eventTimer.Update(deltaTime);

			if (this.eventTimer.IsEnd())
			{
				// The exact value is drawn when the timer ends, so rounding of the timer value
				// cannot leave the final number off. The timer is then reused as a 0 to 100 clock
				// for waitTime.
				this.SetScore(this.value);
				this.eventTimer.Set(0, 100, this.waitTime);
				this.eventCondition = EventCondition.Wait;
			}
			else
			{
				this.SetScore((int)Mathf.Round(this.eventTimer.GetCurrentValue()));
			}
		}

        private void WaitUpdate(float deltaTime)
        {
            this.eventTimer.Update(deltaTime);

            if (this.eventTimer.IsEnd())
            {
                // The End phase counts from 100 down to 0, so the timer value maps directly to a
                // percentage of alpha.
                this.eventTimer.Set(100, 0, this.alphaEndTime);
                this.eventCondition = EventCondition.End;
            }
        }

		private void EndUpdate(float deltaTime)
		{
			this.eventTimer.Update(deltaTime);

			if (this.eventTimer.IsEnd())
			{
				this.eventCondition = EventCondition.Idle;
				this.canvasGroup.alpha = 0;
				this.gameObject.SetActive(false);
			}
			else
			{
				// With a timer value of 40 and endAddY 10, alpha is 0.4 and the number sits 6
				// units above targetPoint.
				this.canvasGroup.alpha = this.eventTimer.GetCurrentValue() / 100.0f;
                this.myPoint.anchoredPosition = this.targetPoint + new Vector2(0, this.endAddY * (100.0f - this.eventTimer.GetCurrentValue()) / 100.0f);
			}
		}

		private bool SetNumber(int num, Sprite sprite)
		{
			if (sprite == null)
			{
				Debug.Log("Not Object");
				return (false);
			}

			this.number[num] = sprite;
			return (true);
		}

		private void SetScore(int drawScore)
		{
			// count tracks the slot's position in the row for the x offset and falls together with
			// i.
			int count = this.valueLength - 1;

			for (int i = (this.valueLength - 1); 0 <= i; --i)
			{
                // Once the remaining value reaches 0, higher slots are hidden, but the ones slot
                // always shows, so 0 is drawn as "0". With valueLength 3 and drawScore 7, only the
                // last slot shows a 7.
                if ((i != (this.valueLength - 1)) && drawScore == 0)
                {
                    this.instanceNumber[i].gameObject.SetActive(false);
                }
                else
                {
                    this.instanceNumber[i].sprite = this.number[drawScore % 10];
                    drawScore /= 10;
                    this.instanceNumber[i].gameObject.SetActive(true);
                    this.instanceNumber[i].rectTransform.anchoredPosition = new Vector3(startX + space * count, -space / 2.0f);
                }

                --count;
			}
		}
	}
}
