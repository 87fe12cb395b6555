/*
 * Tracks elapsed time toward a duration and interpolates linearly between a start and an end
 * value. Update adds time, clamps it to the duration and stores the value change for that step. On
 * reaching the duration, the timer wraps to zero in loop mode, swaps its ends and restarts in root
 * mode, or otherwise marks itself ended. The two setters keep loop and root mode from both being
 * on.
 */
using UnityEngine;
using System;

namespace ELMERIA.Util
{
	public class DeltaTimer
	{
		float deltaValue = 0;
		float currentTime = 0;
		float start = 0;
		float end = 0;
		float time = 0;
		bool isLoop = false;
		bool isRoot = false;
		
		bool isStart = false;
		/// <summary>
		/// A new timer reports ended until Set, SetValue or Reset is called.
		/// </summary>
		bool isEnd = true;
		
		public DeltaTimer()
		{
			
		}
		
		public void Set(float start, float end, float time, bool isStart = true)
		{
			isEnd = false;
			this.isStart = isStart;
			
			this.start = start;
			this.end = end;
			this.time = time;
			
			deltaValue = 0;
			currentTime = 0;
		}
		
		/// <summary>
		/// Holds a constant value: with time 0, IsEnd is already true and GetCurrentValue returns
		/// value.
		/// </summary>
		public void SetValue(float value)
		{
			isLoop = false;
			isEnd = false;
			
			deltaValue = value;
			end = value;
			start = value;
			currentTime = 0;
			time = 0;
		}
		
		public void SetLoop(bool isLoop)
		{
			this.isLoop = isLoop;
			if(isLoop == true)
			{
				isRoot = false;
			}
		}
		
		public void SetRoot(bool isRoot)
		{
			this.isRoot = isRoot;
			if(isRoot == true)
			{
				isLoop = false;
			}
		}
		
		public void Reset()
		{
			isEnd = false;
			deltaValue = 0;
			currentTime = 0;
		}
		
		public void Reverse()
		{
 			var temp = start;
			
			isEnd = false;
			start = end;
			end = temp;
			// Mirrors the elapsed time so the value carries on from the same point: 0.3 s of 1 s
			// from 0 to 10 (value 3) becomes 0.7 s from 10 to 0, which is still 3.
			currentTime = time-currentTime;
			deltaValue = 0;
		}
		
		public void Start()
		{
			deltaValue = 0;
			currentTime = 0;
			isStart = true;
		}
		
		public void StartOnce()
		{
			if(isStart == true)
			{
				return;
			}
			
			deltaValue = 0;
			currentTime = 0;
			isStart = true;
		}
		
		public bool IsStart()
		{
			return isStart;
		}
		
		public float GetEndValue()
		{
			return end;
		}
		
		public float GetStartValue()
		{
			return start;
		}
		
		public void Update(float time)
		{
			if(isEnd == true)
			{
				deltaValue = 0;
				return;
			}
			
			if(isStart == false)
			{
				return;
			}
			
			var last = currentTime;
			currentTime = Math.Min(currentTime + time, this.time);
			float dt = currentTime-last;
			
			// This is the change for this step only, and a zero duration gives the whole span at
			// once. Example: 0 to 10 over 2 s with a 0.5 s step gives 2.5.
			deltaValue = (this.time == 0) ? (end-start) : ((end-start)*dt)/(this.time);
			
			if(currentTime == this.time)
			{
				if(isLoop == true)
				{
					// In loop mode currentTime wraps back to 0, so isEnd stays false and the next
					// Update starts a new pass.
					currentTime = 0;
				}
				else if(isRoot == true)
				{
					Set(end, start, this.time);	
					Start();
				}
				else
				{
					isEnd = true;	
				}
			}
		}
		
		public void SetEnd()
		{
			StartOnce();
			// Advances by the time remaining, so the final step's delta covers the rest of the
			// span.
			Update(this.time - currentTime);	
		}
		
		public bool IsEnd()
		{
			return isEnd || currentTime == time;	
		}
		
		public float GetDeltaValue()
		{
			return deltaValue;
		}
		
		public float GetCurrentValue()
		{
			if(time == 0)
			{
				return end;
			}
			
			return start + (end-start) * currentTime/time;
		}
		
		public float GetEndTime()
		{
			return time;
		}
		
		public float GetCurrentTime()
		{
			return currentTime;
		}
		
		/// <summary>
		/// Durations of 0.001 or less count as already complete.
		/// </summary>
		public float GetCurrentTimeRatio()
		{
			try
			{
				if(time <= 0.001f)
				{
					return 1;	
				}
				
				return currentTime/time;
			}
			catch
			{
				return 1;	
			}
		}
	}
}
