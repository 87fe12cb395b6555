/*
 * Tweens one card through two effects, advanced by the owner calling EventUpdate each frame rather
 * than by Unity's Update. AlphaUp fades every child sprite from transparent to opaque while
 * sliding the card from alphaOffsetY below its position back up to it. ScaleEnd shrinks uniform
 * scale to zero while easing local X to 0. EventUpdate reports true when the current effect has
 * finished, which lets the owner wait for two cards together.
 */
using UnityEngine;
using Priratix;

namespace Rebirth
{
	public class RebirthCard : MonoBehaviour
	{
		public enum EventCondition
		{
			Idle,
			AlphaUp,
			ScaleEnd,
			Delete,
		};

		private EventCondition eventCondition;

		SpriteRenderer[] renderer;

		public float enebleAlphaTime = 0.2f;
		public float enebleMoveTime = 0.5f;
		public float alphaOffsetY = -0.5f;	// -0.5f ～ 0.0f
		public float scaleMoveTime = 0.5f;
		public float scaleEndTime = 0.8f;
		Vector3 lastPosition = new Vector3(0.0f, 0.0f, 0.0f);

		Bezier.Timer eventTimer = new Bezier.Timer();
		Bezier.Timer eventMove = new Bezier.Timer();

		private void Awake()
		{
			renderer = GetComponentsInChildren<SpriteRenderer>();
		}

		public void AlphaUp()
		{
			eventTimer.Set(0.0f, 1.0f, enebleAlphaTime, Bezier.Linear, true);
			eventMove.Set(alphaOffsetY, 0.0f, enebleMoveTime, Bezier.EaseOut, true);
			eventCondition = EventCondition.AlphaUp;

			// Captured before the offset is applied and restored exactly at the end. For example,
			// Y = 2 with offset -0.5 starts at 1.5 and returns to 2.
			lastPosition = transform.localPosition;

			for(int i = 0; i < renderer.Length; i++)
				renderer[i].color = new Color(renderer[i].color.r, renderer[i].color.g, renderer[i].color.b, 0.0f);

			transform.localPosition = new Vector3(lastPosition.x, lastPosition.y + alphaOffsetY, lastPosition.z);
		}

		public void ScaleEnd()
		{
			// Starts from localScale.x only, then writes that value to all axes, so a non-uniform
			// scale becomes uniform.
			eventTimer.Set(transform.localScale.x, 0.0f, scaleEndTime, Bezier.EaseInBack, true);
			eventMove.Set(transform.localPosition.x, 0.0f, scaleMoveTime, Bezier.EaseOut, true);
			eventCondition = EventCondition.ScaleEnd;
		}

		public bool EventUpdate() 
		{ 
			// Idle counts as finished, so a card that is done keeps reporting true while its
			// partner still runs.
			if(eventCondition == EventCondition.Idle)
				return true;

			switch(eventCondition)
			{
				case EventCondition.AlphaUp:
					return AlphaUpUpdate(Time.deltaTime);
				case EventCondition.ScaleEnd:
					return ScaleEndUpdate(Time.deltaTime);
			}

			// Delete has no handler and reports unfinished.
			return false;
		}

		private bool AlphaUpUpdate(float deltaTime)
		{
			eventTimer.Update(deltaTime);
			eventMove.Update(deltaTime);
			if(eventTimer.IsEnd() && eventMove.IsEnd())
			{
				// On completion, exact final values are written instead of the last eased sample.
				for(int i = 0; i < renderer.Length; i++)
					renderer[i].color = new Color(renderer[i].color.r, renderer[i].color.g, renderer[i].color.b, 1.0f);

				transform.localPosition = lastPosition;
				eventCondition = EventCondition.Idle;
				return true;
			}

			for(int i = 0; i < renderer.Length; i++)
				renderer[i].color = new Color(renderer[i].color.r, renderer[i].color.g, renderer[i].color.b, eventTimer.Get());
			
			transform.localPosition = new Vector3(lastPosition.x, lastPosition.y + eventMove.Get(), lastPosition.z);

			return false;
		}

		private bool ScaleEndUpdate(float deltaTime)
		{
			eventTimer.Update(deltaTime);
			eventMove.Update(deltaTime);
			if(eventTimer.IsEnd() && eventMove.IsEnd())
			{
				// Final state is X at 0 and scale 0, so the card is invisible but still exists
				// until its owner destroys it.
				transform.SetLocalPositionX(0);
				transform.SetAllScale(0.0f);
				eventCondition = EventCondition.Idle;
				return true;
			}

			transform.SetLocalPositionX(eventMove.Get());
			transform.SetAllScale(eventTimer.Get());
			return false;
		}
	}
}
