/*
 * Moves a UI arrow upward from its starting y by offsetY, either by a caller-supplied offset or by
 * a timed automatic move, and reports when it has reached the top. Awake records the start
 * position, and every move is measured from it.
 */
using UnityEngine;


namespace Gasha
{
	public class GashaArrow : MonoBehaviour
	{
		public RectTransform activeArrow;
		public int offsetY = 500;
		Priratix.DeltaTimer timer = new Priratix.DeltaTimer();
		private Vector3 tempPosition;
		private bool isMoveOk = false;
		private bool isAuto = false;

		private GashaInterface.AudioCallback audioCallback = null;


		void Awake()
		{
			this.tempPosition = activeArrow.anchoredPosition;
		}

		void OnEnable()
		{
			Reset();
		}


		void Update()
		{
			if (isAuto)
			{
				this.timer.Update(Time.deltaTime);
				var pos = activeArrow.anchoredPosition;
				pos.y = timer.GetCurrentValue();
				activeArrow.anchoredPosition = pos;
				if (timer.IsEnd())
				{
					this.isMoveOk = true;
					var pos_ = activeArrow.anchoredPosition;
					pos_.y = (int)tempPosition.y + offsetY;
					activeArrow.anchoredPosition = pos_;
				}
			}
		}


		//---------------------------------------------------

		public void SetAudioCallback(GashaInterface.AudioCallback audioCallback)
		{
			this.audioCallback = audioCallback;
		}

		public void Reset()
		{
			this.isAuto = false;
			this.isMoveOk = false;
		}

		public void SetMoveOffset(int value)
		{
			if (this.isAuto)
				return;
			if (this.isMoveOk)
				return;
			OffsetPosition(value);
		}

		private void OffsetPosition(int value)
		{
			int endYvalue = (int)tempPosition.y + offsetY;
			int startYvalue = (int)tempPosition.y;
			var pos = (Vector2)tempPosition;
			// The offset is applied to the start position, not the current one, so value is a
			// total distance. With start y 100 and offsetY 500, value 200 puts the arrow at 300,
			// value 700 clamps it to 600 and sets isMoveOk, and negative values clamp to 100.
			pos.y = Mathf.Max((float)startYvalue, pos.y + value);

			if (pos.y >= endYvalue)
			{
				this.isMoveOk = true;
				pos.y = Mathf.Min((float)endYvalue, pos.y);
			}
			this.activeArrow.anchoredPosition = pos;

		}

		public void AutoMove(float time)
		{

			if (this.isAuto)
				return;
			this.isAuto = true;
			// Runs from the arrow's present y to the top over the given time. isAuto then blocks
			// SetMoveOffset and further AutoMove calls until Reset.
			this.timer.Set(this.activeArrow.anchoredPosition.y, this.tempPosition.y + this.offsetY, time, true);
		}
		public bool IsMoveOk()
		{
			return this.isMoveOk;
		}
		public void PlaySE(int index)
		{
			audioCallback(GashaInterface.AudioParam.SE_Gasha_002, GashaInterface.PlayParam.PlayOnce, -1);
		}
	}
}
