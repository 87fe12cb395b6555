/*
 * Turns this object 0.1 degrees about Y each frame.
 */
using UnityEngine;

namespace MelnoZa
{
	public class ExchangeRotationCamera : MonoBehaviour
	{
		private void Update()
		{
			base.transform.eulerAngles += new Vector3(0f, 0.1f, 0f);
		}
	}
}
