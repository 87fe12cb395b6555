/*
 * Runs the rebirth sequence as a state machine stepped once per frame, either by Unity's Update
 * or, after SetManualUpdate(true), by the owner calling Update. CardInstance spawns two
 * RebirthCards and fades them in. When both are done they shrink out, and cardEffect is flown to
 * circlePoint by RebirthEffect. That effect's delete callback starts the ring and the CardEffect
 * delay, then the pop particles, then a CardPop wait. After that wait, StartEndCardDirection
 * spawns popCard holding a copy of prefab A. When the PopCard completes, eventCompleteCallBack
 * runs LocalEnd, which reports EndDrawString; Skip either jumps ahead to that end card or, once
 * text is up, reports EndScene.
 */
using UnityEngine;
using Priratix;

namespace Rebirth
{
	public class RebirthCardEvent : MonoBehaviour
	{
		public enum EventType
		{
			Idle,
			CardInstance,
			CardMove,
			CardEffect,
			CardPop,
		}

		[SerializeField, Range(0, 1)]
		private float		cardScale = 1.0f;
		[SerializeField]
		private GameObject	rebirthAPrefab;
		[SerializeField]
		private GameObject	rebirthBPrefab;
		[SerializeField]
		private Vector3		rebirthAPoint = new Vector3(0.0f, 0.0f, 0.0f);
		[SerializeField]
		private Vector3		rebirthBPoint = new Vector3(0.0f, 0.0f, 0.0f);
		[SerializeField]
		private GameObject	cardEffect;
		[SerializeField]
		private Transform	circlePoint;
		[SerializeField]
		private EffectSource.CircleSpeedChanger	circleSpeedChanger;
		/// <summary>
		/// Created in CardInstance with AddComponent and destroyed at the end of the shrink phase
		/// or by Skip, then set to null.
		/// </summary>
		private RebirthCard rebirthCardA;
		private RebirthCard rebirthCardB;
		[SerializeField]
		private GameObject	popEffect;
		[SerializeField]
		private float		popEffectDelayTime = 0.5f;
		[SerializeField]
		private float		cardPopTime = 4.5f;
		[SerializeField]
		private GameObject	popCard;

		/// <summary>
		/// The base values are copied into each RebirthCard before AlphaUp, so both cards share
		/// these timings.
		/// </summary>
		[SerializeField]
		private float		baseAlphaUpTime = 0.2f;
		[SerializeField]
		private float		baseMoveUpTime = 0.5f;
		[SerializeField]
		private float		baseMoveUpOffsetY = -0.5f;
		[SerializeField]
		private float		baseMoveEndTime = 0.5f;
		[SerializeField]
		private float		baseScaleEndTime = 0.8f;

		[SerializeField]
		private ParticleSystem scaleEndEffect;

		[SerializeField]
		private Vector3		rebirthCPoint = new Vector3(0.0f, 0.0f, 0.0f);
		[SerializeField]
		private float		rebirthCScale = 1.0f;
		/// <summary>
		/// The spawned popCard instance; each StartEndCardDirection destroys the previous one
		/// first.
		/// </summary>
		private GameObject endCard;

		private EventType eventType;

		private Bezier.Timer eventTimer = new Bezier.Timer();
		private IAEvent eventCompleteCallBack = new IAEvent();

		private bool manualUpdate;
		
		RebirthInterface.SceneCallback sceneCallback;

		RebirthInterface.AudioCallback audioCallback;

		/// <summary>
		/// Set by LocalEnd and cleared by CardInstance; it decides which of Skip's two branches
		/// runs.
		/// </summary>
		private bool isEndDrawString;

		private void Update()
		{
			if (manualUpdate)
				return;
			Update(0);
		}

		public void CardInstance()
		{
			// Returns without starting if either prefab is missing.
			if(rebirthAPrefab == null || rebirthBPrefab == null)
				return;

			// Destroying old cards first lets CardInstance restart the sequence.
			if(rebirthCardA != null)
				Destroy(rebirthCardA.gameObject);

			if(rebirthCardB != null)
				Destroy(rebirthCardB.gameObject);

			isEndDrawString = false;

			if (audioCallback != null)
			{
				audioCallback(RebirthInterface.AudioParam.SE_SYS_027, RebirthInterface.PlayParam.PlayOnce);
				audioCallback(RebirthInterface.AudioParam.SE_SYS_034, RebirthInterface.PlayParam.PlayOnce);
			}

			var cardA = Instantiate(rebirthAPrefab, rebirthAPoint, Quaternion.identity) as GameObject;
			cardA.SetActive(true);
			cardA.transform.localScale = new Vector3(cardScale, cardScale, cardScale);
			// The timings must be assigned before AlphaUp, because AlphaUp reads them to set its
			// timers.
			rebirthCardA = cardA.AddComponent<RebirthCard>();
			rebirthCardA.enebleAlphaTime	= baseAlphaUpTime;
			rebirthCardA.enebleMoveTime		= baseMoveUpTime;
			rebirthCardA.alphaOffsetY		= baseMoveUpOffsetY;
			rebirthCardA.scaleMoveTime		= baseMoveEndTime;
			rebirthCardA.scaleEndTime		= baseScaleEndTime;
			rebirthCardA.AlphaUp();

			var cardB = Instantiate(rebirthBPrefab, rebirthBPoint, Quaternion.identity) as GameObject;
			cardB.SetActive(true);
			cardB.transform.localScale = new Vector3(cardScale, cardScale, cardScale);
			rebirthCardB = cardB.AddComponent<RebirthCard>();
			rebirthCardB.enebleAlphaTime	= baseAlphaUpTime;
			rebirthCardB.enebleMoveTime		= baseMoveUpTime;
			rebirthCardB.alphaOffsetY		= baseMoveUpOffsetY;
			rebirthCardB.scaleMoveTime		= baseMoveEndTime;
			rebirthCardB.scaleEndTime		= baseScaleEndTime;
			rebirthCardB.AlphaUp();

			eventType = EventType.CardInstance;
		}

		public void SetRebirthA(GameObject obj)
		{
			rebirthAPrefab = obj;
		}

		public void SetRebirthB(GameObject obj)
		{
			rebirthBPrefab = obj;
		}

		public void SetSceneCallback(RebirthInterface.SceneCallback sceneCallback)
		{
			// LocalEnd is registered on the same event instance that StartEndCardDirection later
			// hands to the PopCard.
			eventCompleteCallBack.AddListener(LocalEnd);
			this.sceneCallback = sceneCallback;
		}

		/// <summary>
		/// Reached only through the listener added by SetSceneCallback, so sceneCallback is called
		/// without a null check.
		/// </summary>
		public void LocalEnd()
		{
			isEndDrawString = true;
			sceneCallback(RebirthInterface.SceneParam.EndDrawString);

			if (audioCallback != null)
			{
				audioCallback(RebirthInterface.AudioParam.VOICE, RebirthInterface.PlayParam.PlayOnce);
			}

		}

		public void SetAudioCallBack(RebirthInterface.AudioCallback audioCallback)
		{
			this.audioCallback = audioCallback;
		}

		public void SetManualUpdate(bool useManual)
		{
			manualUpdate = useManual;
		}

		public void Skip()
		{
			// Once the text stage is reached, skipping removes the end card and ends the scene.
			if(isEndDrawString)
			{
				if(endCard != null)
					Destroy(endCard);
				endCard = null;
				sceneCallback(RebirthInterface.SceneParam.EndScene);
				return;
			}

			if(rebirthCardA != null)
				Destroy(rebirthCardA.gameObject);
			if(rebirthCardB != null)
				Destroy(rebirthCardB.gameObject);
			rebirthCardA = null;
			rebirthCardB = null;

			// Recentres cardEffect at the cards' depth and clears its particles instead of flying
			// it.
			cardEffect.transform.localPosition = new Vector3(0.0f, 0.0f, rebirthAPoint.z);
			var particles = cardEffect.GetComponentsInChildren<ParticleSystem>();
			foreach(var particle in particles)
			{
				var em = particle.emission;
				em.enabled = false;
				particle.Stop(true);
				particle.Clear();
			}
			
			var particlesPop = popEffect.GetComponentsInChildren<ParticleSystem>();
			foreach(var particle in particlesPop)
			{
				var em = particle.emission;
				em.enabled = true;
				particle.Play(true);
			}

			var particlesEnd = scaleEndEffect.GetComponentsInChildren<ParticleSystem>();
			foreach(var particle in particlesEnd)
			{
				var em = particle.emission;
				em.enabled = false;
				particle.Stop();
				particle.Clear();
			}

			RebirthEffect rebirthEffect = cardEffect.GetComponent<RebirthEffect>();
			rebirthEffect.SetDeletePoint(circlePoint.localPosition);
			// RebirthEffect.Skip only acts if its flight has started. If it has, the delete
			// callback runs here and may start the SE_SYS_035 loop, which StartEndCardDirection
			// below stops again.
			rebirthEffect.Skip();

			CardEffect();
			StartEndCardDirection();
			// These run after StartEndCardDirection, so they override its SpeedChange(1) and
			// AlphaAllOff.
			circleSpeedChanger.SpeedChange(2);
			circleSpeedChanger.AlphaAllOffFixed();
			// Snaps the new PopCard to its final pose. Its typeMat end still leads to LocalEnd, as
			// it does on the normal path.
			endCard.GetComponent<PopCard>().EventEnd();
			eventType = EventType.Idle;
		}

		public void Update(float deltaTime)
		{
			if(eventType != EventType.Idle)
				EventUpdate();
		}

		private void EventUpdate()
		{
			switch(eventType)
			{
				case EventType.CardInstance:
					InstanceUpdate();
					break;
				case EventType.CardMove:
					MoveUpdate();
					break;
				case EventType.CardEffect:
					CardEffectUpdate();
					break;
				case EventType.CardPop:
					CardPopUpdate();
					break;
			}
		}

		private void InstanceUpdate()
		{
			// Both cards are updated before the check, so neither update is skipped by
			// short-circuiting.
			bool cardAEnd = rebirthCardA.EventUpdate();
			bool cardBEnd = rebirthCardB.EventUpdate();

			if(cardAEnd && cardBEnd)
			{
				eventType = EventType.CardMove;
				rebirthCardA.ScaleEnd();
				rebirthCardB.ScaleEnd();

				var particlesEnd = scaleEndEffect.GetComponentsInChildren<ParticleSystem>();
				foreach(var particle in particlesEnd)
				{
					var em = particle.emission;
					em.enabled = true;
					particle.Play(true);
				}
			}
		}

		private void MoveUpdate()
		{
			bool cardAEnd = rebirthCardA.EventUpdate();
			bool cardBEnd = rebirthCardB.EventUpdate();

			if(cardAEnd && cardBEnd)
			{
				// The machine goes idle while RebirthEffect flies. It resumes only when the delete
				// callback calls CardEffect.
				eventType = EventType.Idle;
				if(rebirthCardA != null)
					Destroy(rebirthCardA.gameObject);
				if(rebirthCardB != null)
					Destroy(rebirthCardB.gameObject);
				rebirthCardA = null;
				rebirthCardB = null;

				cardEffect.transform.localPosition = new Vector3(0.0f, 0.0f, rebirthAPoint.z);
				var particles = cardEffect.GetComponentsInChildren<ParticleSystem>();
				foreach(var particle in particles)
				{
					var em = particle.emission;
					em.enabled = true;
					particle.Play(true);
				}

				RebirthEffect rebirthEffect = cardEffect.GetComponent<RebirthEffect>();
				rebirthEffect.SetDeletePoint(circlePoint.localPosition);
				// The callback restarts the ring, starts the SE_SYS_035 loop and begins the
				// CardEffect delay.
				rebirthEffect.AddDeleteEventCall(() => 
				{
					circleSpeedChanger.RingStart();
					circleSpeedChanger.SpeedChange(0);
					circleSpeedChanger.AlphaAllOn();
					CardEffect();
					if (audioCallback != null)
					{
						audioCallback(RebirthInterface.AudioParam.SE_SYS_035, RebirthInterface.PlayParam.PlayLoop);
					}
				});
				rebirthEffect.DeleteStart();

				if (audioCallback != null)
				{
					audioCallback(RebirthInterface.AudioParam.SE_SYS_032, RebirthInterface.PlayParam.PlayOnce);
				}
			}
		}

		private void CardEffect()
		{
			eventType = EventType.CardEffect;
			// A delay of popEffectDelayTime seconds, 0.5 by default, before the pop particles
			// start.
			eventTimer.Set(0.0f, 1.0f, popEffectDelayTime, Bezier.Linear, true);
		}

		private void CardEffectUpdate()
		{
			float deltaTime = Time.deltaTime;
			eventTimer.Update(deltaTime);
			if(eventTimer.IsEnd())
			{
				eventType = EventType.CardPop;
				var particles = popEffect.GetComponentsInChildren<ParticleSystem>();
				foreach(var particle in particles)
				{
					var em = particle.emission;
					em.enabled = true;
					particle.Play(true);
				}
				// The same timer is reused for the pop wait. With the defaults, the end card
				// appears 0.5 + 4.5 = 5 s after the effect arrives.
				eventTimer.Set(0.0f, 1.0f, cardPopTime, Bezier.Linear, true);
			}
		}

		private void CardPopUpdate()
		{
			float deltaTime = Time.deltaTime;
			eventTimer.Update(deltaTime);
			if(eventTimer.IsEnd())
			{
				if (audioCallback != null)
				{
					audioCallback(RebirthInterface.AudioParam.SE_UP_SPHERE, RebirthInterface.PlayParam.PlayOnce);
				}

				eventType = EventType.Idle;
				StartEndCardDirection();
			}
		}

		private void StartEndCardDirection()
		{
			if(endCard != null)
				Destroy(endCard);
			// Spawned at circlePoint's world position, not its local position.
			endCard = Instantiate(popCard, circlePoint.position, Quaternion.identity) as GameObject;

			var particles = endCard.GetComponentsInChildren<ParticleSystem>();
			foreach(var particle in particles)
			{
				var em = particle.emission;
				em.enabled = true;
				particle.Play();
			}

			var setObj = endCard;
			setObj.SetActive(true);
			var cardObj = Instantiate(rebirthAPrefab);
			cardObj.SetActive(true);
			// worldPositionStays is false, so rebirthCPoint is relative to the end card; the copy
			// keeps its own Z and gets Z scale 1.
			cardObj.transform.SetParent(setObj.transform, false);
			cardObj.transform.localPosition = new Vector3(rebirthCPoint.x, rebirthCPoint.y, cardObj.transform.localPosition.z);
			cardObj.transform.localScale = new Vector3(rebirthCScale, rebirthCScale, 1.0f);

			var popCardScript = setObj.GetComponent<PopCard> ();
			// The lambdas capture this, so audioCallback is read when the PopCard fires, not when
			// the listener is added.
			popCardScript.moveCompleteCallback.AddListener (() => 
                {
                    if (audioCallback != null)
                    {
                        audioCallback(RebirthInterface.AudioParam.SE_SYS_031, RebirthInterface.PlayParam.PlayOnce);
                    }
                }
			);
			popCardScript.alphaEndCallback.AddListener (() => 
                {
                    if (audioCallback != null)
                    {
                        audioCallback(RebirthInterface.AudioParam.SE_SYS_030, RebirthInterface.PlayParam.PlayOnce);
                    }
                }
			);

			popCardScript.SetEventCompleteCallBack (eventCompleteCallBack);
			popCardScript.EventStart ();

			if (audioCallback != null)
			{
				// Stops the SE_SYS_035 loop started by the RebirthEffect delete callback.
				audioCallback(RebirthInterface.AudioParam.SE_SYS_035, RebirthInterface.PlayParam.Stop);
			}
			circleSpeedChanger.SpeedChange(1);
			circleSpeedChanger.AlphaAllOff();
			circleSpeedChanger.RingStop();
			var particlesPop = popEffect.GetComponentsInChildren<ParticleSystem>();
			foreach(var particle in particlesPop)
			{
				var em = particle.emission;
				em.enabled = false;
				particle.Stop();
			}

			var particlesEnd = scaleEndEffect.GetComponentsInChildren<ParticleSystem>();
			foreach(var particle in particlesEnd)
			{
				var em = particle.emission;
				em.enabled = false;
				particle.Stop();
			}
		}
	}
}
