/*
 * Provides cubic Bézier helpers on integer points and easing curves. PointLine samples a curve
 * from start to end through two control points into at most 64 segments, stores each segment's
 * length normalised against the average, and steps a position along the curve by distance. The
 * static Calc solves a cubic-bezier easing curve by bisecting for the parameter whose x matches
 * the input and returning its y. Counter drives Calc per frame and Timer drives it by elapsed
 * seconds through a DeltaTimer, and the preset ControlPoints feed both.
 */
using UnityEngine;
using System;
using System.Threading;

namespace ELMERIA.Util
{
	public class Bezier : MonoBehaviour
	{	
		public class NomalPoint
		{
			public int x;
			public int y;
			
			public NomalPoint()
			{
				
			}
			
			public NomalPoint(int x, int y)
			{
				this.x = x;
				this.y = y;
			}
			
			public void Set(int x, int y)
			{
				this.x = x;
				this.y = y;
			}
		}
		
		private class PointLine
		{
			/// <summary>
			/// Upper bound on the number of sample segments; a shorter straight-line distance uses
			/// fewer segments.
			/// </summary>
			static int DIV_COUNT = 64;
			
			/// <summary>
			/// Set stores the straight start-to-end distance here, MakeDistance_ turns it into the
			/// segment count, and Set finally replaces it with the summed sampled length truncated
			/// to int.
			/// </summary>
			int dis_;
			/// <summary>
			/// Summed segment length as a double; Update divides by it to turn a distance into the
			/// curve parameter t.
			/// </summary>
			double dis2_;
			/// <summary>
			/// Distance travelled so far, in the same units as dis_; Update pins it to dis_ once it
			/// passes the end.
			/// </summary>
			double current_dis_;
			/// <summary>
			/// Each segment's length divided by (average length + 1); index 0 is never written and
			/// stays 0.
			/// </summary>
			double[] div_size_;
			
			NomalPoint start_;
			NomalPoint end_;
			NomalPoint ctrl1_;
			NomalPoint ctrl2_;
			
			/// <summary>
			/// The same object is reused on every Update, so a reference from GetCurrentPos changes
			/// as later updates run.
			/// </summary>
			NomalPoint current_ = new NomalPoint();
			
			public PointLine()
			{
				
			}
			
			/// <summary>
			/// Overload with one control point, which fills both control slots.
			/// </summary>
			public void Set(int sx, int sy, int ex, int ey, int mx1, int my1, int start_distance = 0)
			{
				Set(new NomalPoint(sx, sy), new NomalPoint(ex, ey),
				    new NomalPoint(mx1, my1), new NomalPoint(mx1, my1), start_distance);
			}
			
			public void Set(int sx, int sy, int ex, int ey, int mx1, int my1, int mx2, int my2, int start_distance = 0)
			{
				Set(new NomalPoint(sx, sy), new NomalPoint(ex, ey),
				    new NomalPoint(mx1, my1), new NomalPoint(mx2, my2), start_distance);
			}
			
			/// <summary>
			/// The order matters: the straight distance must be in dis_ before MakeDistance_ caps
			/// the segment count with it. Update(0) then computes current_ for start_distance,
			/// unless that segment's stored length is near zero.
			/// </summary>
			public void Set(NomalPoint start, NomalPoint end, NomalPoint ctrl1, NomalPoint ctrl2, int start_distance = 0)
			{
				start_ = start;
				end_ = end;
				ctrl1_ = ctrl1;
				ctrl2_ = ctrl2;
				
				int length_x = end_.x - start_.x;
				int length_y = end_.y - start_.y;
				// Example: start (0,0) and end (30,40) give a straight distance of 50, so 50
				// segments are used instead of 64.
				dis_ = (int)Math.Sqrt((double)(length_x * length_x) + (double)(length_y * length_y));
				dis_ = MakeDistance_(DIV_COUNT);
				
				current_dis_ = start_distance;
				
				Update(0);
			}
			
			/// <summary>
			/// Advances by add_dis times the inverse of the current segment's normalised length, so
			/// steps shrink on long segments and grow on short ones. It then recomputes current_
			/// from t = distance / dis2_ and returns how far the step went past the end (as an
			/// int), or 0.
			/// </summary>
			public int Update(float add_dis)
			{
				int loop_count = 0;
				
				if(dis_ == div_size_.Length)
				{
					return loop_count;
				}
				
				// The segment index is offset by one because index 0 holds no length. For example,
				// current_dis_ 10 with dis2_ 64 and 64 segments gives index 11, which is clamped
				// to the last entry when needed.
				uint count = (uint)((current_dis_ / (dis2_ / div_size_.Length)) + 1);
				if(div_size_.Length <= count)
				{
					count = (uint)div_size_.Length - 1;
				}
				// Dividing by a near-zero segment length would make the step huge, so the step is
				// added unscaled and current_ is not recomputed.
				if(div_size_[count] <= 0.0001f)
				{
					current_dis_ += add_dis;
					return loop_count;
				}
				
				double count_value = 1 / div_size_[count];
				current_dis_ += count_value * add_dis;
				
				// Any overshoot beyond dis_ is returned as loop_count, and the distance is pinned
				// to dis_, the value that IsEnd compares against.
				int kyori = (int)current_dis_;
				if(kyori > dis_)
				{
					loop_count = kyori - dis_;
					kyori = dis_;
					current_dis_ = dis_;
				}
				
				float t = (float)((double)kyori / dis2_);
				float s = 1 - t;
				
				// Cubic Bézier in Bernstein form, truncated to int on each axis.
				current_.x = (int)(s * s * s * start_.x +
				                   3 * s * s * t * ctrl1_.x +
				                   3 * s * t * t * ctrl2_.x +
				                   t * t * t * end_.x);
				current_.y = (int)(s * s * s * start_.y +
				                   3 * s * s * t * ctrl1_.y +
				                   3 * s * t * t * ctrl2_.y +
				                   t * t * t * end_.y);
				
				return loop_count;
			}
			
			/// <summary>
			/// Converts a distance to a curve point without touching current_. It sums one inverse
			/// normalised segment length per unit of distance, clamps the sum to dis_, and
			/// evaluates the curve at t = sum / dis_.
			/// </summary>
			public NomalPoint GetDistancePos(int distance)
			{
				NomalPoint ret = new NomalPoint();
				
				double pos_value = 0;
				for(int i = 0; i < distance; ++i)
				{
					uint count = (uint)((double)i / dis_ * div_size_.Length + 1);
					if(div_size_.Length <= count)
					{
						count = (uint)div_size_.Length - 1;
					}
					// A near-zero segment counts as 1 instead of being divided by almost zero.
					double count_value = (div_size_[count] <= 0.0001f) ? 1 : 1 / div_size_[count];
					
					pos_value += count_value;
				}
				distance = (int)pos_value;
				
				if(distance > dis_)
				{
					distance = dis_;
				}
				
				float t = (float)distance / (float)dis_;
				float s = 1 - t;
				
				ret.x = (int)(s * s * s * start_.x +
				              3 * s * s * t * ctrl1_.x +
				              3 * s * t * t * ctrl2_.x +
				              t * t * t * end_.x);
				ret.y = (int)(s * s * s * start_.y +
				              3 * s * s * t * ctrl1_.y +
				              3 * s * t * t * ctrl2_.y +
				              t * t * t * end_.y);
				
				return ret;
			}
			
			/// <summary>
			/// Caps the segment count at div, samples the curve at evenly spaced t, stores each
			/// segment's length and rescales the lengths by the average plus one. While sampling,
			/// dis_ holds the segment count, and GetDistancePos_ reads it as its divisor.
			/// </summary>
			int MakeDistance_(int div)
			{
				double dis = 0;
				
				dis_ = Math.Min(div, dis_);
				// From here on, dis_ is the segment count: a straight distance of 20 gives 20
				// segments, and GetDistancePos_(i) uses t = i / 20.
				div = dis_;
				div_size_ = new double[div];

				NomalPoint last_pos = GetDistancePos_(0);
				for(int i = 1; i < dis_; ++i)
				{
					NomalPoint pos = GetDistancePos_(i);
					int length_x = pos.x - last_pos.x;
					int length_y = pos.y - last_pos.y;
					
					double a = Math.Sqrt((double)(length_x * length_x) + (double)(length_y * length_y));
					dis += a;
					div_size_[i] = a;
					
					last_pos = pos;
				}
				
				// Example: 64 segments summing to 128 give csize 2 + 1 = 3, so an average segment
				// of length 2 normalises to about 0.67.
				double csize = (dis / div) + 1;
				
				dis2_ = dis;
				for(int i = 0; i < dis_; ++i)
				{
					div_size_[i] = div_size_[i] / csize;
				}
				
				return (int)dis;
			}
			
			/// <summary>
			/// Evaluates at t = distance / dis_ with no arc-length correction; MakeDistance_ calls
			/// it while dis_ holds the segment count, so here distance is a segment index.
			/// </summary>
			NomalPoint GetDistancePos_(int distance)
			{
				NomalPoint ret = new NomalPoint();
				
				float t = (float)distance / (float)dis_;
				float s = 1 - t;
				
				ret.x = (int)(s * s * s * start_.x +
				              3 * s * s * t * ctrl1_.x +
				              3 * s * t * t * ctrl2_.x +
				              t * t * t * end_.x);
				ret.y = (int)(s * s * s * start_.y +
				              3 * s * s * t * ctrl1_.y +
				              3 * s * t * t * ctrl2_.y +
				              t * t * t * end_.y);
				
				return ret;
			}
			
			/// <summary>
			/// True only once Update has pinned current_dis_ to exactly dis_; a distance that falls
			/// just short does not count as ended.
			/// </summary>
			public bool IsEnd()
			{
				return (current_dis_ == dis_);
			}
			
			public int GetCurrentDistance()
			{
				return (int)current_dis_;
			}
			
			public int GetDistance()
			{
				return dis_;
			}
			
			public NomalPoint GetCurrentPos()
			{
				return current_;
			}
			
			public NomalPoint GetStartPos()
			{
				return start_;
			}
			
			public NomalPoint GetEndPos()
			{
				return end_;
			}
			
			public NomalPoint GetCtrlPos1()
			{
				return ctrl1_;
			}
			
			public NomalPoint GetCtrlPos2()
			{
				return ctrl2_;
			}
		}
		
		
		public enum DefaultEase
		{
			Linear,
			EaseIn,
			EaseOut,
			EaseInOut,
			EaseInBack,
			EaseOutBack,
			EaseInOutBack
		}
		
		public class ControlPoint
		{
			public float x1;
			public float y1;
			public float x2;
			public float y2;
			
			public ControlPoint()
			{
				
			}
			
			public ControlPoint(float x1, float y1, float x2, float y2)
			{
				this.x1 = x1;
				this.y1 = y1;
				this.x2 = x2;
				this.y2 = y2;
			}
		};
		
		/// <summary>
		/// Control points are in x1, y1, x2, y2 order for a curve from (0,0) to (1,1); Linear has
		/// the same x and y polynomial, so Calc returns its input.
		/// </summary>
		static public ControlPoint Linear = new ControlPoint(0.25f, 0.25f, 0.75f, 0.75f);
		static public ControlPoint EaseIn = new ControlPoint(0.75f, 0.0f,  0.75f, 0.9f);
		static public ControlPoint EaseOut = new ControlPoint(0.25f, 0.1f,  0.25f, 1.0f);
		static public ControlPoint EaseInOut = new ControlPoint(0.42f, 0.0f,  0.58f, 1.0f);
		
		/// <summary>
		/// The Back presets have y values outside 0..1, so the eased value dips below the start or
		/// overshoots the end.
		/// </summary>
		static public ControlPoint EaseInBack = new ControlPoint(0.6f, -0.28f,  0.735f, 0.045f);
		static public ControlPoint EaseOutBack = new ControlPoint(0.175f, 0.885f,  0.32f, 1.275f);
		static public ControlPoint EaseInOutBack = new ControlPoint(0.68f, -0.55f,  0.265f, 1.55f);
		
		/// <summary>
		/// The order matches DefaultEase, so ControlList[(int)DefaultEase.EaseOut] is EaseOut.
		/// </summary>
		static public ControlPoint[] ControlList = 
		{
			Linear,
			EaseIn,
			EaseOut,
			EaseInOut,
			EaseInBack,
			EaseOutBack,
			EaseInOutBack
		};
		
		/// <summary>
		/// Returns the eased y for input x by bisecting the parameter on [0,1] until the curve's x
		/// is within 0.0001 of x, then evaluating y at that parameter. For example, with Linear an
		/// x of 0.5 returns 0.5. Counter and Timer both pass ratios in 0..1.
		/// </summary>
		static float Calc(float x, float x1, float y1, float x2, float y2)
		{
			float epsilon = 0.0001f;
			
			float min = 0;
			float max = 1;
			float upper = 0.5f;
			
			while (true)
			{
				upper = (min + max) / 2.0f;
				float tx = 3.0f * (1.0f - upper) * (1.0f - upper) * (upper) * x1 +
					3.0f * (1.0f - upper) * (upper) * (upper) * x2 +
					(upper)*(upper)*(upper);
				
				if ( tx < x - epsilon)
				{
					min = upper;
				}
				else if (tx > x + epsilon)
				{
					max = upper;
				}
				else
				{
					break;
				}
			}
			
			float y1_  = 3.0f * (1.0f - upper) * (1.0f - upper) * (upper) * y1;
			float y2_  = 3.0f * (1.0f - upper) * (upper) * (upper) * y2;
			float y3_  =  (upper) * (upper) * (upper);
			float tys = y1_ + y2_ + y3_;
			return tys;
		}
		
		
		/// <summary>
		/// Eases a float from start to end over a fixed number of frames, stepped by Inc and Dec or
		/// set directly with SetFrameNow. The end values are assigned exactly rather than computed,
		/// so IsBegin and IsEnd can compare them with ==.
		/// </summary>
		public class Counter
		{
			float now_;
			float start_;
			float end_;
			int frames_;
			int frames_now_;
			ControlPoint point_;
			
			public Counter()
			{
				
			}
			
			public Counter(float start, float end, int frame, ControlPoint point)
			{
				Set(start, end, frame, point);
			}
			
			/// <summary>
			/// point is only read by Calc once a step lands strictly between frame 0 and frame, so
			/// a null point fails only at that point.
			/// </summary>
			public void Set(float start, float end, int frame, ControlPoint point)
			{
				now_ = start;
				
				start_ = start;
				end_ = end;
				frames_ = frame;
				frames_now_ = 0;
				point_ = point;
			}
			
			/// <summary>
			/// Clamps frame to 0..frames_: with 10 frames, a frame of 15 becomes 10 and gives the
			/// end value.
			/// </summary>
			public void SetFrameNow(int frame)
			{
				frames_now_ = frame;
				if (frames_now_ < 0)
				{
					frames_now_ = 0;
				}
				
				if (frames_now_ > frames_)
				{
					frames_now_ = frames_;
				}
				
				if (frames_now_ == 0)
				{
					now_ = start_;
					return;
				}
				
				if (frames_now_ >= frames_)
				{
					now_ = end_;
					return;
				}
				
				// Example: easing 0 to 100 over 4 frames with Linear gives 25 at frame 1.
				now_ = start_ + (end_ - start_) * Calc((float)frames_now_ / frames_, point_.x1, point_.y1, point_.x2, point_.y2);
			}
			
			public bool IsBegin(){return now_ == start_;}
			
			
			/// <summary>
			/// Also true when frames_now_ reaches frames_, which makes a zero-frame counter ended
			/// right after Set.
			/// </summary>
			public bool IsEnd(){return now_ == end_ || frames_now_ == frames_;}
			
			public float Get(){return now_;}
			public float GetStart(){return start_;}
			public float GetEnd(){return end_;}
			public int GetFrame(){return frames_;}
			public int GetFrameNow(){return frames_now_;}
			
			public void Inc()
			{
				if ( ++frames_now_ >= frames_ )
				{
					now_ = end_;
					frames_now_ = frames_;
				}
				else
				{
					now_ = start_ + (end_ - start_) * Calc((float)frames_now_ / (float)frames_, point_.x1, point_.y1, point_.x2, point_.y2);
				}
			}
			
			public void Dec()
			{
				if ( --frames_now_ <= 0 )
				{
					now_ = start_;
					frames_now_ = 0;
				}
				else
				{
					now_ = start_ + (end_ - start_) * Calc((float)frames_now_ / (float)frames_, point_.x1, point_.y1, point_.x2, point_.y2);
				}
			}
		};
		
		
		/// <summary>
		/// Eases a float by elapsed seconds. An inner DeltaTimer tracks time, and each Update maps
		/// its time ratio through Calc and returns the change since the previous Update, so callers
		/// can accumulate the deltas.
		/// </summary>
		public class Timer
		{
			float now_;
			float start_;
			float end_;
			float subValue_;
			ControlPoint point_;
			bool start_flag_;
			
			/// <summary>
			/// Replaced on every Set, so loop or root settings made on the previous DeltaTimer are
			/// lost.
			/// </summary>
			DeltaTimer timer = new DeltaTimer();
			
			public Timer()
			{
				
			}
			
			/// <summary>The easing presets that a cutscene names: Out is EaseOut, InOut is EaseInOut.</summary>
			public enum Ease
			{
				Out,
				InOut,
			}

			public void Set(float start, float end, float time, Ease ease)
			{
				Set(start, end, time, ease == Ease.InOut ? EaseInOut : EaseOut);
			}

			/// <summary>
			/// With start_flag false, Update returns 0 until Start or StartOnce is called, even
			/// though the inner timer is set as started.
			/// </summary>
			public void Set(float start, float end, float time, ControlPoint point, bool start_flag = true)
			{
				timer = new DeltaTimer();
				
				timer.Set(start, end, time);
				
				now_ = start;
				start_ = start;
				end_ = end;
				point_ = point;
				start_flag_ = start_flag;
			}
			
			public void Start()
			{
				now_ = start_;
				start_flag_ = true;
				timer.Start();
			}
			
			/// <summary>
			/// Does nothing once started, so it can be called every frame without restarting the
			/// timer.
			/// </summary>
			public void StartOnce()
			{
				if(start_flag_ == true)
				{
					return;
				}
				
				now_ = start_;
				start_flag_ = true;
				
				timer.StartOnce();
			}
			
			/// <summary>
			/// Returns the change in value for this step. The step that ends the timer returns the
			/// remainder up to end_, so the deltas add up to end - start. Example: 0 to 10 over 1 s
			/// with Linear and two 0.6 s steps returns 6, then 4.
			/// </summary>
			public float Update(float deltaTime)
			{
				if(start_flag_ == false)
				{
					return 0;
				}

				timer.Update(deltaTime);
				if(timer.IsEnd() == true)
				{
					subValue_ = end_ - now_;
					now_ = end_ ;
					return subValue_;
				}
			
				var last = now_;
				now_ = start_ + (end_ - start_) * Calc(timer.GetCurrentTimeRatio(), point_.x1, point_.y1, point_.x2, point_.y2);
				subValue_ = now_-last;
				return subValue_;
			}
			
			public void Reset()
			{
				now_ = start_;
				timer.Reset();
			}

			/// <summary>
			/// Swaps the ends and sets the inner timer's elapsed time to its remainder. Example:
			/// with Linear at 0.3 s of a 1 s run from 0 to 10, the value is 3, and the next 0.1 s
			/// step gives 2.
			/// </summary>
			public void Reverse()
			{
				var temp = start_; 
				start_ = end_;
				end_ = temp;
				timer.Reverse(); 
			}
			
			public float GetCurrentTimeRatio()
			{
				return timer.GetCurrentTimeRatio();
			}
			
			public bool IsStart()
			{
				return start_flag_;
			}
			
			/// <summary>
			/// Compares the value, which Update sets exactly to end_ when time runs out; IsEndTime
			/// asks the inner timer instead.
			/// </summary>
			public bool IsEnd()
			{ 
				return (now_ == end_) ;
			}

			public bool IsEndTime()
			{
				return timer.IsEnd();
			}
			
			public float Get(){ return now_; }
						
			public float GetStart(){ return start_ ; }
			public float GetEnd(){ return end_ ; }
		};
	}
}
