/*
 * Flies this object from its position at DeleteStart toward deletePoint via IAMath.BezierLerp,
 * scaling it from startScale to endScale over deleteTime. At the end it stops its ParticleSystem
 * and invokes every listener added by AddDeleteEventCall.
 */
using UnityEngine;
using Priratix;

namespace Rebirth
{
	public class RebirthEffect : MonoBehaviour
	{
		private bool deleteStart;
		[SerializeField]
		private Vector3 deletePoint = default(Vector3);
		private Vector3 lastPoint = default(Vector3);
		[SerializeField]
		private float deleteTime = 1.5f;
		private float startScale = 4;
		private float endScale = 2;

		Bezier.Timer move = new Bezier.Timer();

		IAEvent deleteCall = new IAEvent();

		private void Update()
		{
			if(!deleteStart)
				return;

			move.Update(Time.deltaTime);
			transform.position = IAMath.BezierLerp(ref lastPoint, ref deletePoint, move.Get());
			// At a timer value of 0.5, the scale is 4 + (2 - 4) * 0.5 = 3.
			transform.SetAllScale(startScale + (endScale - startScale) * move.Get());
			
			if(move.IsEnd())
			{
				gameObject.GetComponent<ParticleSystem>().Stop();
				deleteCall.Invoke(true);
				deleteStart = false;
			}


		}

		public void Skip()
		{
			// Sets a zero-length timer and steps once. This only has an effect while a flight is
			// running, because Update returns early otherwise.
			move.Set(0.0f, 1.0f, 0.0f, Bezier.EaseInBack, true);
			Update();
		}

		public void SetDeletePoint(Vector3 point)
		{
			deletePoint = point;
		}

		public void AddDeleteEventCall(IAEvent.IACallBack callback)
		{
			deleteCall.AddListener(callback);
		}

		public void DeleteStart()
		{
			transform.SetAllScale(startScale);
			lastPoint = transform.position;
			move.Set(0.0f, 1.0f, deleteTime, Bezier.EaseInBack, true);
			this.deleteStart = true;
		}
	}
}
