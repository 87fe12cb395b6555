/*
 * Spins the transform about its z axis by the timer's current value in degrees on each call, not
 * scaled by deltaTime. SpeedChange sets the timer again, with the current value as the new start,
 * the new speed as the end, and the given time.
 */
using UnityEngine;
using DG.Tweening;

namespace Gasha
{
	public class RotateSprite : MonoBehaviour {
		bool manualUpdate;

		public float RotaSpeed = 1.0f;

		Priratix.DeltaTimer changeInterval = new Priratix.DeltaTimer();
		
		void Awake()
		{
			changeInterval.Set(RotaSpeed, RotaSpeed, 0.0f, true);
		}
		
		void Update () {
			if(manualUpdate)
			{
				return;
			}

			Update(Time.deltaTime);
		}
		
		public void SetManualUpdate(bool useManual)
		{
			manualUpdate = useManual;
		}
		
		public void Update (float deltaTime) {

			if(changeInterval.IsEnd() == false)
			{
				changeInterval.Update(deltaTime);
			}

			transform.Rotate(0f, 0f, changeInterval.GetCurrentValue());
		}

		public void SpeedChange(float speed, float time = 0)
		{
			RotaSpeed = speed;
			changeInterval.Set(changeInterval.GetCurrentValue(), speed, time);
		}
	}
}
