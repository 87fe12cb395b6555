/*
 * Animates a card in two phases, stepped by Update once EventStart is called. The pop phase eases
 * local Y to endPointY, spins the card about Y down to zero, and grows its scale from 0 to
 * endScale. When the Y move finishes, the sprite begins fading from 1 to 0 and alphaEndCallback
 * fires. When all three pop timers finish, the moveUpEffect particles start, moveCompleteCallback
 * fires, and local Z eases to moveEndPointZ. After that, typeMat is shown and its end callback
 * forwards to the event given to SetEventCompleteCallBack; EventEnd jumps straight to that end
 * state.
 */
using UnityEngine;
using Priratix;

namespace Rebirth
{
	public class PopCard : MonoBehaviour 
	{
		private float endPointY = 0;
		private Bezier.Timer eventRotate = new Bezier.Timer();
		private Bezier.Timer eventMove = new Bezier.Timer();
		private Bezier.Timer eventScale = new Bezier.Timer();
		private DeltaTimer eventAlpha = new DeltaTimer();
		private float endTime = 1.2f;
		private float endScale = 1.2f;
		private float alphaTime = 2.0f;
		/// <summary>
		/// The spin starts at 360 * rotateCount degrees, 7200 by default, and eases to 0 over
		/// rotateTime.
		/// </summary>
		private float rotateCount = 20;
		private float rotateTime = 4.0f;
		private float moveEndPointZ = 20;
		private float moveEndTime = 1.0f;

		private EventType eventType;
		private bool eventStart;
		/// <summary>
		/// Set once the Y move ends. It gates the fade updates and keeps alphaEndCallback from
		/// firing again on later frames.
		/// </summary>
		private bool alphaEnd;

		/// <summary>
		/// Replaced by SetEventCompleteCallBack, so the owner's own event instance is invoked when
		/// typeMat's play ends.
		/// </summary>
		private IAEvent eventCompleteCallBack = new IAEvent();
		public IAEvent moveCompleteCallback = new IAEvent();	// 移動終了時のイベント
		public IAEvent alphaEndCallback = new IAEvent();		// カスタムアルファ終了時のイベント

		SpriteRenderer renderer;

		public GameObject moveUpEffect;
		public GameObject typeMat;

		public enum EventType
		{
			Idle,
			PopMove,
			CardMove,
		}

		private void Awake()
		{
			renderer = GetComponent<SpriteRenderer>();
		}

		private void OnEnable()
		{
			// Keeps typeMat hidden until either end path activates it.
			typeMat.SetActive(false);
		}

		private void Update()
		{
			if (!eventStart)
				return;

			switch(eventType)
			{
				case EventType.PopMove:
					PopMoveUpdate();
					break;
				case EventType.CardMove:
					AlphaEndUpdate();
					break;
			}
			
		}

		public void SetEventCompleteCallBack(IAEvent IAevent)
		{
			eventCompleteCallBack = IAevent;
		}

		/// <summary>
		/// Writes the final pose directly: transparent, at endPointY and moveEndPointZ, no spin,
		/// scale endScale. It stops and clears the rising particles, goes idle and plays typeMat
		/// with Skip(true) right after Play.
		/// </summary>
		public void EventEnd()
		{
			renderer.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
			transform.SetLocalPositionY(endPointY);
			transform.SetLocalEulerAnglesY(0.0f);
			transform.SetAllScale(endScale);
			transform.SetLocalPositionZ(moveEndPointZ);
			var particles = moveUpEffect.GetComponentsInChildren<ParticleSystem>();
			foreach(var particle in particles)
			{
				var em = particle.emission;
				em.enabled = false;
				particle.Stop(true);
				particle.Clear();
			}

			eventType = EventType.Idle;
			eventStart = false;
			var materialObj = typeMat;
			materialObj.SetActive(true);
			materialObj.GetComponent<TypeImageEvent>().SetEndCallback(() => { eventCompleteCallBack.Invoke(true); } );
			materialObj.GetComponent<TypeImageEvent>().Play(0, false);
			materialObj.GetComponent<TypeImageEvent>().Skip(true);
			GetComponentInChildren<ParticleSystem>().Stop(true);
		}

		public void EventStart()
		{
			eventStart = true;
			// The Y move starts from wherever the card currently sits.
			eventMove.Set(transform.localPosition.y, endPointY, endTime, Bezier.EaseOut, true);
			eventRotate.Set(360.0f * rotateCount, 0, rotateTime, Bezier.EaseOut, true);
			eventScale.Set(0, endScale, endTime, Bezier.EaseOutBack, true);
			eventType = EventType.PopMove;
		}

		private void PopMoveUpdate()
		{
			float deltaTime = Time.deltaTime;
			eventMove.Update(deltaTime);
			eventRotate.Update(deltaTime);
			eventScale.Update(deltaTime);

			if(alphaEnd)
			{
				eventAlpha.Update(deltaTime);
				renderer.color = new Color(1.0f, 1.0f, 1.0f, eventAlpha.GetCurrentValue());
			}


			transform.SetLocalPositionY(eventMove.Get());
			transform.SetLocalEulerAnglesY(eventRotate.Get());
			transform.SetAllScale(eventScale.Get());

			// Fires only on the first frame the Y move reports done. The DeltaTimer fade then runs
			// for alphaTime seconds.
			if(!alphaEnd && eventMove.IsEnd())
			{
				alphaEnd = true;
				eventAlpha.Set(1.0f, 0.0f, alphaTime, true);
				alphaEndCallback.Invoke(true);
			}

			// With the default durations, move and scale end at 1.2 s and rotation at 4 s, so this
			// waits for the spin. The 2 s fade starting at 1.2 s is done by about 3.2 s, before
			// this phase ends; the Z phase no longer updates alpha.
			if(eventScale.IsEnd() && eventRotate.IsEnd() && eventMove.IsEnd())
			{
				eventType = EventType.CardMove;
				// eventMove is reused for the Z axis, starting from the current local Z.
				eventMove.Set(transform.localPosition.z, moveEndPointZ, moveEndTime, Bezier.EaseOutBack, true);
				var particles = moveUpEffect.GetComponentsInChildren<ParticleSystem>();
				foreach(var particle in particles)
				{
					var em = particle.emission;
					em.enabled = true;
					particle.Play(true);
				}

				moveCompleteCallback.Invoke(true);
			}

		}

		private void AlphaEndUpdate()
		{
			float deltaTime = Time.deltaTime;
			eventMove.Update(deltaTime);
			transform.SetLocalPositionZ(eventMove.Get());

			if(eventMove.IsEndTime())
			{
				eventType = EventType.Idle;
				eventStart = false;
				var materialObj = typeMat;
				materialObj.SetActive(true);
				materialObj.GetComponent<TypeImageEvent>().SetEndCallback(() => { eventCompleteCallBack.Invoke(true); } );
				materialObj.GetComponent<TypeImageEvent>().Play(0, false);
			}
		}
	}

}
