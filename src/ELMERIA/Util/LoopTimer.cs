/*
 * Produces a damped back-and-forth value, such as a shake offset. One Bezier.Timer eases the
 * amplitude linearly from value_max down to 0 over the total time. A second one swings the
 * position between plus and minus the current amplitude, and each swing is retargeted when it
 * reaches its end. Unity's per-frame Update advances both timers, and Get reads the position.
 */
using UnityEngine;

using ELMERIA.Util;

namespace ELMERIA.Util
{
	public class LoopTimer : MonoBehaviour 
	{
		Bezier.Timer damped_timer = new Bezier.Timer();							// ダンプ値用タイマー
		Bezier.Timer pos_timer = new Bezier.Timer();								// 揺れ用タイマー
		float once_time = 0.0f;										// 移動にかかる時間
		Bezier.ControlPoint point_;
		bool is_start = false;
		
		public LoopTimer()
		{
			
		}
		
		public void Set( float value_max, float time, int value, Bezier.ControlPoint point, bool start = true)
		{
			// value is the number of swings: the first leg, from 0 to the peak, takes a quarter of
			// a swing, and later peak-to-peak legs take twice that. Example: a time of 2 with a
			// value of 2 gives 0.25 s legs.
			once_time = time / (value * 4);							// 指定された揺れ回数分の片道時間
			
			point_ = point;
			
			damped_timer.Set(value_max, 0, time, Bezier.Linear, start);
			pos_timer.Set(0, damped_timer.Get(), once_time, point, start);
			
			is_start = start;
		}
		
		public void Start()
		{
			is_start = true;
			
			damped_timer.Start();
			pos_timer.Start();	
		}
		
	    public void Update()
		{
			if( is_start == false)
			{
				return;
			}				
			
			// ダンプ値のタイマー更新
			damped_timer.Update(Time.deltaTime);

			// 揺れの値更新
			pos_timer.Update(Time.deltaTime);
			
			// 揺れ終了時に逆の値
			if (pos_timer.IsEnd())
			{
				if(pos_timer.GetEnd() > 0)
				{
					// The next leg starts from the current position and aims at the opposite side
					// of the amplitude, which has shrunk by now.
					pos_timer.Set(pos_timer.Get(), -damped_timer.Get(), once_time*2, point_);
				}
				else
				{
					pos_timer.Set(pos_timer.Get(), damped_timer.Get(), once_time*2, point_);
				}
			}
			
			if(damped_timer.IsEnd())
			{
				// Once the amplitude reaches 0, the position timer is zeroed and left unstarted,
				// and updates stop.
				pos_timer.Set(0, 0, 0, point_, false);

				is_start = false;
			}
		}
		
		public bool IsEnd()
		{
			return damped_timer.IsEnd();	
		}
		
		public float Get()
		{
			return pos_timer.Get();
		}
	}
}
