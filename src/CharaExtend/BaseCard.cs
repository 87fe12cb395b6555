/*
 * Animates the central card. AlphaUp fades its sprites in while sliding it up from alphaOffsetY
 * below its resting spot, and Sequence runs a timer that ends in a completion callback. Both share
 * one eventTimer and eventCondition, so the caller must poll whichever of AlphaUpUpdate or
 * SequenceUpdate matches the last event started, until it returns true.
 */
using UnityEngine;
using Priratix;

namespace CharaExtend
{
	public class BaseCard : MonoBehaviour
	{
		public enum EventCondition
		{
			Idle = 0,
			Sequence,
			AlphaUp,
			Delete,
		}

		public enum SequenceType
		{
			Normal = 0,
			Big,
			Super,
		}


		/// <summary>
		/// 前の座標を記録しておくため
		/// </summary>
		private Vector3 lastPosition = new Vector3(0,0,0);


		public float enebleAlphaTime = 0.3f;

		public float enebleMoveTime = 0.4f;

		public float alphaOffsetY = -0.2f;

		public float sequenceDelayTime = 1.0f;


		private Bezier.Timer		eventTimer = new Bezier.Timer();

		private Bezier.Timer		eventMove = new Bezier.Timer();

		private EventCondition eventCondition;

		private SequenceType sequenceType;


		private SpriteRenderer[] renderer;

		private IAEvent.IACallBack typeCompleteCallback;


		private void Awake()
		{
			this.renderer = GetComponentsInChildren<SpriteRenderer>();
		}

		public void AlphaUp()
		{
			// Alpha rises linearly from 0 to 1 over enebleAlphaTime while the offset eases out
			// from alphaOffsetY to 0 over enebleMoveTime. The fade-in finishes when the longer of
			// the two ends.
			this.eventTimer.Set(0, 1, this.enebleAlphaTime, Bezier.Linear, true);
			this.eventMove.Set(this.alphaOffsetY, 0, this.enebleMoveTime, Bezier.EaseOut, true);

			this.eventCondition = EventCondition.AlphaUp;

			// The current position becomes the resting spot. With alphaOffsetY at -0.2, a card
			// resting at y 1 starts at y 0.8 and rises back to 1.
			this.lastPosition = this.transform.localPosition;

			for (int i = 0; i < this.renderer.Length; ++i)
			{
				this.renderer[i].color = new Color(
					this.renderer[i].color.r,
					this.renderer[i].color.g,
					this.renderer[i].color.b,
					0);
			}

			this.transform.localPosition = new Vector3(
				this.lastPosition.x,
				this.lastPosition.y + this.alphaOffsetY,
				this.lastPosition.z);
		}

		public void Skip()
		{
			this.eventCondition = EventCondition.Idle;

			for (int i = 0; i < this.renderer.Length; ++i)
			{
				this.renderer[i].color = new Color(
					this.renderer[i].color.r,
					this.renderer[i].color.g,
					this.renderer[i].color.b,
					1);
			}

			// Skip restores the position recorded by the last AlphaUp, along with full alpha.
			this.transform.localPosition = this.lastPosition;
		}

		public void Sequence(SequenceType type)
		{
			this.sequenceType = type;

			this.eventCondition = EventCondition.Sequence;

			this.eventTimer.Set(0, 1, this.sequenceDelayTime, Bezier.Linear, true);
		}

		public void SetTypeCompleteCallback(IAEvent.IACallBack callback)
		{
			this.typeCompleteCallback = callback;
		}

		public bool AlphaUpUpdate()
		{
			// An idle card reports done at once, so callers can keep polling after it has
			// finished.
			if (this.eventCondition == EventCondition.Idle)
			{
				return true;
			}

			this.eventTimer.Update(Time.deltaTime);
			this.eventMove.Update(Time.deltaTime);

			// 両方のタイマーが終了したら
			if (this.eventTimer.IsEnd() &&
				this.eventMove.IsEnd())
			{
				for (int i = 0; i < this.renderer.Length; ++i)
				{
					this.renderer[i].color = new Color(
						this.renderer[i].color.r,
						this.renderer[i].color.g,
						this.renderer[i].color.b,
						1);
				}

				this.transform.localPosition = this.lastPosition;
				this.eventCondition = EventCondition.Idle;

				return true;
			}

			for (int i = 0; i < this.renderer.Length; ++i)
			{
				this.renderer[i].color = new Color(
					this.renderer[i].color.r,
					this.renderer[i].color.g,
					this.renderer[i].color.b,
					this.eventTimer.Get());
			}

			this.transform.localPosition = new Vector3(
					this.lastPosition.x,
					this.lastPosition.y + this.eventMove.Get(),
					this.lastPosition.z);

			return false;
		}

		public bool SequenceUpdate()
		{
			if (this.eventCondition == EventCondition.Idle)
			{
				return true;
			}

			this.eventTimer.Update(Time.deltaTime);

			// The callback runs once, on the call that sees the timer end, because the state then
			// returns to Idle.
			if (this.eventTimer.IsEnd())
			{
				this.eventCondition = EventCondition.Idle;

				if (this.typeCompleteCallback != null)
				{
					this.typeCompleteCallback();
				}

				return true;
			}
			
			return false;
		}
	}
}
