/*
 * Animates one extension card. AlphaUp fades its sprites in while sliding the card up from
 * alphaOffsetY below its resting spot, and the caller polls AlphaUpUpdate until it returns true.
 * Delete hides the card and, when deleteObject is set, spawns that object at the card and starts
 * its ExtendParticleEvent toward baceCardTransform. Skip destroys any spawned effect and hides the
 * card.
 */
using UnityEngine;
using Priratix;

namespace CharaExtend
{
	public class ExtendCard : MonoBehaviour
	{
		public enum EventCondition
		{
			Idle = 0,
			AlphaUp,
			Delete,
		}


		/// <summary>
		/// 前の座標を記録しておくため
		/// </summary>
		private Vector3 lastPosition = new Vector3(0,0,0);

		private Vector3 effectLookPoint = new Vector3(0,0,0);


		[SerializeField]
		private float enebleAlphaTime = 0.2f;

		[SerializeField]
		private float enebleMoveTime = 0.5f;

		[SerializeField]
		private float alphaOffsetY = -0.5f;


		private Bezier.Timer		eventTimer = new Bezier.Timer();

		private Bezier.Timer		eventMove = new Bezier.Timer();

		private EventCondition eventCondition;


		[SerializeField]
		private GameObject deleteObject;

		[SerializeField]
		private Transform baceCardTransform;


		private GameObject deleteEffect;


		private SpriteRenderer[] renderer;

		private void Awake()
		{
			this.renderer = GetComponentsInChildren<SpriteRenderer>();
		}

		public void AlphaUp()
		{
			this.eventTimer.Set(0, 1, this.enebleAlphaTime, Bezier.Linear, true);
			// The defaults give a 0.2 s linear fade and a 0.5 s ease-out rise from 0.5 below the
			// resting spot, so the card is fully opaque well before it stops moving.
			this.eventMove.Set(this.alphaOffsetY, 0, this.enebleMoveTime, Bezier.EaseOut, true);

			this.eventCondition = EventCondition.AlphaUp;

			// The resting spot is the position at call time, so the caller must place the card
			// first, as the layout in CharaExtendCardEvent does.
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

		public void Delete()
		{
			if (this.deleteObject != null)
			{
				// The effect is spawned at the card's world position without a parent, so
				// deactivating the card does not deactivate the effect.
				this.deleteEffect = Instantiate(this.deleteObject, this.transform.position, Quaternion.identity) as GameObject;
				this.deleteEffect.GetComponent<ExtendParticleEvent>().EventStart(this.baceCardTransform.position);
			}
			this.gameObject.SetActive(false);
		}

		public void Skip()
		{
			if (this.deleteEffect != null)
			{
				Destroy(this.deleteEffect);
			}

			this.gameObject.SetActive(false);
		}

		public void SetEffectLookPoint(Vector3 point)
		{
			this.effectLookPoint = point;
		}

		public bool AlphaUpUpdate()
		{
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
				// Finishing forces alpha 1 and the exact resting spot, removing any leftover from
				// the last frame's timer values.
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
	}
}
