/*
 * Moves or scales Transforms by linear interpolation, with one LerpObject per entry in circle.
 * Setting circleStart marks every entry as started. Each started, unfinished entry then advances
 * once per frame, or per manual Update call, in one of three modes: play once, restart from start,
 * or swap its ends and run back. Setting circleReset resets all entries after that step and clears
 * both flags.
 */
using UnityEngine;
using System;

namespace Gasha
{
	public class LerpStart : MonoBehaviour
	{
		public enum ObjectType
		{
			Position,
			Scale
		}

		public enum UpdateType
		{
			OneShot,
			Current,
			Reverse,
		}

		[Serializable]
		public struct LerpObject
		{
			public ObjectType objType;
			public UpdateType updateType;
			public Transform obj;
			public Vector3 start;
			public Vector3 end;
			public float endTime;

			/// <summary>
			/// Elapsed time in the current pass; it is private, so Unity does not serialize it and
			/// it starts at 0.
			/// </summary>
			float current;
			/// <summary>
			/// Records whether start and end are currently swapped, so Reset can restore the
			/// authored order.
			/// </summary>
			bool reversed;

			public bool IsStart;

			public void Reset()
			{
				current = 0;
				IsStart = false;
				if(reversed)
				{
					var temp = start;
					start = end;
					end = temp;
					reversed = false;
				}
			}

			/// <summary>
			/// With a positive endTime, the loop modes set current back to 0 on reaching the end,
			/// so IsEnd stays false and those entries run until they are reset.
			/// </summary>
			public bool IsEnd()
			{
				return endTime <= current;
			}

			public bool OneShotUpdate(float time)
			{
				current += time;
				if(endTime <= current)
				{
					if(objType == ObjectType.Position)
					{
						obj.localPosition = end;
					}
					else
					{
						obj.localScale = end;
					}
					return true;
				}

				if(objType == ObjectType.Position)
				{
					// Example: with endTime 2 and current 0.5, the object sits a quarter of the
					// way from start to end.
					obj.localPosition = Vector3.Lerp(start, end, current/endTime);
				}
				else
				{
					obj.localScale = Vector3.Lerp(start, end, current/endTime);
				}
				return false;
			}

			public bool CurrentLoopUpdate(float time)
			{
				current += time;
				if(endTime <= current)
				{
					if(objType == ObjectType.Position)
					{
						// This mode snaps back to start instead of showing end, then begins the
						// next pass.
						obj.localPosition = start;
					}
					else
					{
						obj.localScale = start;
					}
					current = 0;
					return true;
				}
				
				if(objType == ObjectType.Position)
				{
					obj.localPosition = Vector3.Lerp(start, end, current/endTime);
				}
				else
				{
					obj.localScale = Vector3.Lerp(start, end, current/endTime);
				}
				return false;
			}

			public bool ReverseLoopUpdate(float time)
			{
				current += time;
				if(endTime <= current)
				{
					if(objType == ObjectType.Position)
					{
						obj.localPosition = end;
					}
					else
					{
						obj.localScale = end;
					}
					current = 0;
					// Swapping the ends makes the next pass run backwards; reversed flips each
					// time, so Reset knows whether the ends are currently swapped.
					var temp = start;
					start = end;
					end = temp;
					reversed = !reversed;
					return true;
				}
				
				if(objType == ObjectType.Position)
				{
					obj.localPosition = Vector3.Lerp(start, end, current/endTime);
				}
				else
				{
					obj.localScale = Vector3.Lerp(start, end, current/endTime);
				}
				return false;
			}

			public bool Update(float time)
			{
				switch(updateType )
				{
				case UpdateType.OneShot:
					return OneShotUpdate(time);

				case UpdateType.Current:
					return CurrentLoopUpdate(time);

				case UpdateType.Reverse:
					return ReverseLoopUpdate(time);
				}
				return false;
			}
		}

		public bool circleStart;
		public bool circleReset;
		public LerpObject[] circle;
		/// <summary>
		/// When set, Unity's per-frame Update does nothing, and the owner must call Update(float).
		/// </summary>
		bool manualUpdate;
		
		// Use this for initialization
		void Start ()
		{
			if(circle.Length == 0)
			{
				return;
			}
			
			for(var i=0; i<circle.Length; ++i)
			{
				// circle holds structs, so entries are changed through the index; a foreach copy
				// would not keep the reset.
				circle[i].Reset();
			}
		}
		
		// Update is called once per frame
		void Update ()
		{
			if(manualUpdate)
			{
				return;
			}

			Update(Time.deltaTime);
		}
		
		public void SetManualUpdate(bool useManual)
		{
			manualUpdate = useManual;
		}

		public void Update(float deltaTime)
		{
			if(circle.Length == 0)
			{
				return;
			}
			
			for(var i=0; i<circle.Length; ++i)
			{
				// circleStart is applied again on every step, so entries reset while it stays set
				// are started again.
				if(circleStart == true)
				{
					circle[i].IsStart = true;
				}
				
				if(circle[i].IsStart == false)
				{
					continue;
				}
				
				if(circle[i].IsEnd() == true)
				{
					continue;
				}
				
				circle[i].Update(deltaTime);
			}
			
			if(circleReset == true)
			{
				for(var i=0; i<circle.Length; ++i)
				{
					circle[i].Reset();
				}
				circleStart = false;
				circleReset = false;
			}
		}
	}
}
