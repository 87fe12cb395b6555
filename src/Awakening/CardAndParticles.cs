/*
 * Moves a particle emitter vertically between minYPosition and maxYPosition while resizing the
 * attached mask card, both driven by a bezier timer running over 0 to 100. PlayClose sweeps from
 * 100 down to 0 and PlayOpen from 0 up to 100. While isPlay is set, Update advances the timer,
 * repositions everything, and stops the particles when the timer ends. SetEnd and SetEndFixed snap
 * to the sweep's end value. SetAwakeningCard must be called before any play or end call, because
 * SetPosition resizes that card.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Awakening
{
	public class CardAndParticles : MonoBehaviour
	{
		public ParticleSystem playParticleSystem;
		public float maxYPosition = 5.5f;
		public float minYPosition = -5f;

		AwakeningMaskCard awakeningMaskCard;

		bool isPlay = false;

		Priratix.Bezier.Timer	ratioTimer = new Priratix.Bezier.Timer();

		void OnEnable()
		{
			StopParticle();
		}

		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{
			// Runs only between a PlayOpen or PlayClose call and the timer's end, or until SetEnd
			// or SetEndFixed clears isPlay.
			if(isPlay)
			{
				ratioTimer.Update(Time.deltaTime);
				SetPosition(ratioTimer.Get());

				if(ratioTimer.IsEnd())
				{
					StopParticle();
					isPlay = false;
				}
			}
		}

		public void SetEnd()
		{
			StopParticle();
			// Jumps straight to the end value of the current sweep.
			SetPosition(ratioTimer.GetEnd());
			isPlay = false;
		}

		/// <summary>
		/// Like SetEnd, but this version also clears particles already alive.
		/// </summary>
		public void SetEndFixed()
		{
			SetPosition(ratioTimer.GetEnd());
			isPlay = false;

			ParticleSystem[] p = playParticleSystem.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem p2 in p)
			{
				ParticleSystem.EmissionModule module = p2.emission;
				module.enabled = false;
				p2.Stop(true);
				p2.Clear();
			}
		}

		public void SetAwakeningCard(AwakeningMaskCard awakeningMaskCard)
		{
			this.awakeningMaskCard = awakeningMaskCard;
		}

		public void PlayOpen(AwakeningMaskCard awakeningMaskCard, float time)
		{
			isPlay = true;
			ratioTimer.Set(0f, 100f, time, Priratix.Bezier.Linear, true);
			PlayParticle();

			SetPosition(ratioTimer.Get());
		}

		public void PlayClose(AwakeningMaskCard awakeningMaskCard, float time)
		{
			isPlay = true;
			// The timer runs from 100 down to 0, so the card shrinks while the emitter moves down.
			ratioTimer.Set(100f, 0f, time, Priratix.Bezier.Linear, true);
			PlayParticle();

			SetPosition(ratioTimer.Get());
		}

		void SetPosition(float ratio)
		{
			float heightMoveRange = maxYPosition - minYPosition;
			Vector3 pos = transform.localPosition;
			// The ratio comes in the 0 to 100 range. For example, a ratio of 50 with the defaults
			// puts y at -5 + 10.5 × 0.5 = 0.25 and sets the card height to 0.5.
			pos.y = minYPosition + (heightMoveRange * (ratio / 100f));
			transform.localPosition = pos;
			awakeningMaskCard.SetHeight(ratio / 100f);
		}

		void PlayParticle()
		{
			ParticleSystem[] p = playParticleSystem.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem p2 in p)
			{
				ParticleSystem.EmissionModule module = p2.emission;
				module.enabled = true;
				p2.Play(true);
			}
		}

		void StopParticle()
		{
			ParticleSystem[] p = playParticleSystem.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem p2 in p)
			{
				ParticleSystem.EmissionModule module = p2.emission;
				module.enabled = false;
				p2.Stop(true);
			}
		}
	}
}
