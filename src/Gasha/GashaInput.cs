/*
 * Reports the first touch, or the left mouse button in the editor, as a phase and a screen
 * position. It returns None and a zero vector when there is no input.
 */
using UnityEngine;

namespace Gasha
{
	public class GashaInput : MonoBehaviour
	{
		public enum TouchInfo
		{
			None = -1,
			Began = 0,
			Moved = 1,
			Stationary = 2,
			Ended = 3,
			Canceled = 4
		}

		public Vector3 GetTouchPosition()
		{
			if(Application.isEditor)
			{
				var touchInfo = this.GetTouch();
				if(touchInfo != TouchInfo.None)
				{
					return Input.mousePosition;
				}
			}
			else
			{
				if(Input.touchCount > 0)
				{
					return new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0);
				}
			}
			return Vector3.zero;
		}

		public TouchInfo GetTouch()
		{
			if(Application.isEditor)
			{
				if(Input.GetMouseButtonDown(0)) return TouchInfo.Began;
				if(Input.GetMouseButton(0))     return TouchInfo.Moved;
				if(Input.GetMouseButtonUp(0))   return TouchInfo.Ended;
			}
			else
			{
				if(Input.touchCount > 0)
				{
					// The cast works because Began through Canceled use the same numbers as
					// Unity's TouchPhase.
					return (TouchInfo)Input.GetTouch(0).phase;
				}
			}
			return TouchInfo.None;
		}
	}
}
