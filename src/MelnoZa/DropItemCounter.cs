/*
 * Shows an item count as a two-digit number and, each time the count goes up by one, plays a short
 * pulse on two overlay images. AddItemCount starts three DeltaTimers. LateUpdate advances them
 * only while the overall timer runs, turns the two short timers into the alpha and scale of each
 * image, and hides both images when the overall timer ends.
 */
using UnityEngine;
using UnityEngine.UI;
using ELMERIA.Util;
using static ELMERIA.Util.Utility;

namespace MelnoZa
{
	public class DropItemCounter : MonoBehaviour
	{
		public Text number = null;
	
		public Image effect01 = null;
		public Image effect02 = null;
	
		[HideInInspector]
		public int itemCount;
		public float effectOneTime = 0.25f;
		public float effectTime = 2;
	
		private DeltaTimer effectTimer = new DeltaTimer();
		private DeltaTimer timer01 = new DeltaTimer();
		private DeltaTimer timer02 = new DeltaTimer();
	
		public void SetItemCount(int count)
		{
			this.itemCount = count;
			SetText(itemCount);
		}

		public void AddItemCount()
		{
			this.itemCount += 1;
			SetText(itemCount);
			PlayEffect();
		}
		private void SetText(int count)
		{
			// D2 pads to at least two digits: 5 shows as 05, while 123 stays 123.
			number.text = string.Format("{0:D2}", count);
		}

		private void PlayEffect()
		{
			// The overall timer only decides when the pulse stops. The two short timers are set
			// with opposite ranges, 0 to 100 and 100 to 0, so the two images change in opposite
			// directions.
			this.effectTimer.Set(0, 100, effectTime, true);
		
			timer01.Set(0, 100, effectOneTime, true);
			timer02.Set(100, 0, effectOneTime, true);
		
			timer01.SetRoot(true);
			timer02.SetRoot(true);
		
			effect01.gameObject.SetActive(true);
			effect02.gameObject.SetActive(true);
		}
	
		private void Start()
		{
			// The overlays stay hidden until the first increment, and SetText shows any count
			// assigned before Start.
			effect01.gameObject.SetActive(false);
			effect02.gameObject.SetActive(false);
		
			SetText(itemCount);
		}
	
		private void LateUpdate()
		{
			if (effectTimer.IsEnd() == false) 
			{
				effectTimer.Update(Time.deltaTime);

				timer01.Update(Time.deltaTime);
				timer02.Update(Time.deltaTime);
			
				// Dividing by 100 gives a 0 to 1 rate, which is used for both alpha and scale.
				SetEffect(timer01.GetCurrentValue() / 100.0f, effect01);
				SetEffect(timer02.GetCurrentValue() / 100.0f, effect02);

				// This is checked again after the update so the images are hidden on the same
				// frame the overall timer finishes.
				if (effectTimer.IsEnd() == true)
				{
					effect01.gameObject.SetActive(false);
					effect02.gameObject.SetActive(false);
				}
			}
		}

		void SetEffect(float rate, Image image)
		{
			image.color = Utility.InAny.ChangeAlpha(image.color, rate);
			image.rectTransform.localScale = new Vector3(rate, rate, 1);
		}
	}
}
