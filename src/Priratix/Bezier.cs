/*
 * Provides easing and path math built on cubic Bezier curves. Calc treats a ControlPoint as the
 * two inner points of a curve from (0,0) to (1,1). It finds by bisection the curve parameter whose
 * x matches an input ratio and returns the matching y. Counter feeds it frame ratios and Timer
 * feeds it the time ratio of a DeltaTimer, and each scales the eased result between a start and an
 * end value. PointLine moves an integer point along a cubic curve between NomalPoint positions,
 * using a table of sampled segment lengths to even out the speed.
 */
using System;
using UnityEngine;

namespace Priratix
{
    // ベジェ曲線の計算とかクラス
    public class Bezier : MonoBehaviour
    {
        /// <summary>
        /// Each preset holds x1, y1, x2, y2. Linear's points lie on the diagonal, so its x and y
        /// polynomials are the same and Calc returns its input unchanged.
        /// </summary>
        public static ControlPoint Linear = new ControlPoint(0.25f, 0.25f, 0.75f, 0.75f);
        public static ControlPoint EaseIn = new ControlPoint(0.75f, 0.0f, 0.75f, 0.9f);
        public static ControlPoint EaseOut = new ControlPoint(0.25f, 0.1f, 0.25f, 1.0f);
        public static ControlPoint EaseInOut = new ControlPoint(0.42f, 0.0f, 0.58f, 1.0f);
        /// <summary>
        /// The Back presets have y values below 0 or above 1, so eased values overshoot.
        /// EaseOutBack's y2 of 1.275 carries a 0-to-100 run to about 108.7 at parameter 0.8 before
        /// it settles at 100, and EaseInBack dips below 0 early on.
        /// </summary>
        public static ControlPoint EaseInBack = new ControlPoint(0.6f, -0.28f, 0.735f, 0.045f);
        public static ControlPoint EaseOutBack = new ControlPoint(0.175f, 0.885f, 0.32f, 1.275f);
        public static ControlPoint EaseInOutBack = new ControlPoint(0.68f, -0.55f, 0.265f, 1.55f);

        /// <summary>
        /// ControlList holds the same instances as the named fields, in the order Linear, EaseIn,
        /// EaseOut, EaseInOut, EaseInBack, EaseOutBack, EaseInOutBack, so index 3 is EaseInOut.
        /// Changing a ControlPoint's fields through either path changes both.
        /// </summary>
        public static ControlPoint[] ControlList = new ControlPoint[] { Linear, EaseIn, EaseOut, EaseInOut, EaseInBack, EaseOutBack, EaseInOutBack };

        /// <summary>
        /// Calc halves the parameter range 0 to 1. At each midpoint it evaluates x(t) = 3(1-t)^2 t
        /// x1 + 3(1-t) t^2 x2 + t^3 and keeps the half that holds x, until x(t) is within 0.0001 of
        /// x. It then returns y(t) from the same formula with y1 and y2. The halving relies on x(t)
        /// rising with t and on x lying between 0 and 1, which holds for the presets and for the
        /// ratios Counter and Timer pass.
        /// </summary>
        private static float Calc(float x, float x1, float y1, float x2, float y2)
        {
            float current; // 現在の座標
            float min = 0.0f; // 現在の補間範囲の最小値
            float max = 1.0f; // 現在の補間範囲の最大値
            while (true)
            {
                // タイムラインから見た補間結果を
                // 3次ベジエ曲線の更新処理に記載されている式で計算する
                current = (min + max) / 2.0f;
                float dx = 3 * (1 - current) * (1 - current) * (current) * x1 +
                           3 * (1 - current) * (current) * (current) * x2 +
                           (current) * (current) * (current);
                // Example with EaseInOut and x 0.5: the first midpoint 0.5 gives x(t) = 0.1575 +
                // 0.2175 + 0.125 = 0.5, so the loop stops at once, and the result is y = 0 + 0.375
                // + 0.125 = 0.5.
                if (dx < (x - 0.0001f)) // 0.0001fは補間の精度
                    min = current;
                else if (dx > (x + 0.0001f))
                    max = current;
                else // 精度以上の十分な精度が得られていれば
                    break; // ここで補間は終了
            }
            // 対象座標における補間結果のy値を3次ベジエ曲線の更新処理に記載されている式で計算し、補間結果とする
            return 3 * (1 - current) * (1 - current) * (current) * y1 +
                   3 * (1 - current) * (current) * (current) * y2 +
                   (current) * (current) * (current);
        }


        /// <summary>
        /// パスに使う基本の点
        /// </summary>
        public class NomalPoint
        {
            /// <summary>
            /// x座標
            /// </summary>
            public int x;

            /// <summary>
            /// y座標
            /// </summary>
            public int y;

            /// <summary>
            /// デフォルトコンストラクタ
            /// </summary>
            public NomalPoint()
            {
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="x">x座標値</param>
            /// <param name="y">y座標値</param>
            public NomalPoint(int x, int y)
            {
                this.x = x;
                this.y = y;
            }

            /// <summary>
            /// 値の設定
            /// </summary>
            /// <param name="x">x座標値</param>
            /// <param name="y">y座標値</param>
            public void Set(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        }

        /// <summary>
        /// ベジエ曲線に使う制御点
        /// </summary>
        public class ControlPoint
        {
            /// <summary>
            /// 一つめの制御点のx座標
            /// </summary>
            public float x1;
            /// <summary>
            /// 一つめの制御点のy座標
            /// </summary>
            public float y1;
            /// <summary>
            /// 二つめの制御点のx座標
            /// </summary>
            public float x2;
            /// <summary>
            /// 二つめの制御点のy座標
            /// </summary>
            public float y2;

            /// <summary>
            /// デフォルトコンストラクタ
            /// </summary>
            public ControlPoint()
            {
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="x1">一つめの制御点のx座標</param>
            /// <param name="y1">一つめの制御点のy座標</param>
            /// <param name="x2">二つめの制御点のx座標</param>
            /// <param name="y2">二つめの制御点のy座標</param>
            public ControlPoint(float x1, float y1, float x2, float y2)
            {
                this.x1 = x1;
                this.y1 = y1;
                this.x2 = x2;
                this.y2 = y2;
            }
        }

        /// <summary>
        /// フレーム数で管理するカウンタのクラス
        /// 60で計測したフレームで動かす
        /// </summary>
        public class Counter
        {
            /// <summary>
            /// 現在の値
            /// </summary>
            private float now_;
            /// <summary>
            /// 開始の値
            /// </summary>
            private float start_;
            /// <summary>
            /// 終了の値
            /// </summary>
            private float end_;
            /// <summary>
            /// かかるフレーム数
            /// </summary>
            private int frames_;
            /// <summary>
            /// 現在かかっているフレーム数
            /// </summary>
            private int frames_now_;
            /// <summary>
            /// ベジエ計算に使う制御点
            /// </summary>
            private ControlPoint point_;

            /// <summary>
            /// デフォルトコンストラクタ
            /// </summary>
            public Counter()
            {
            }

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="start">開始の値</param>
            /// <param name="end">終了の値</param>
            /// <param name="frame">かかるフレーム数</param>
            /// <param name="point">ベジエ計算に使う制御点</param>
            public Counter(float start, float end, int frame, ControlPoint point)
            {
                // The constructor defers to Set, so a new Counter starts at its start value on
                // frame 0.
                this.Set(start, end, frame, point);
            }

            /// <summary>
            /// 値の設定
            /// </summary>
            /// <param name="start">開始の値</param>
            /// <param name="end">終了の値</param>
            /// <param name="frame">かかるフレーム数</param>
            /// <param name="point">ベジエ計算に使う制御点</param>
            public void Set(float start, float end, int frame, ControlPoint point)
            {
                // Set restarts the counter: now_ returns to start and the frame position to 0.
                // point_ is read by Inc, Dec and SetFrameNow whenever they land on an inner frame,
                // so it must be set by then.
                this.now_ = start;
                this.start_ = start;
                this.end_ = end;
                this.frames_ = frame;
                this.frames_now_ = 0;
                this.point_ = point;
            }

            /// <summary>
            /// フレームの設定
            /// </summary>
            /// <param name="frame">現在かかっているフレーム数</param>
            public void SetFrameNow(int frame)
            {
                // SetFrameNow clamps the frame to the range 0 to frames_, sets exact start or end
                // values at the bounds, and sets an eased value between them. Example with start
                // 0, end 100, 4 frames and EaseInOut: frame 2 gives ratio 0.5, Calc returns 0.5
                // and now_ becomes 50; frame 9 clamps to 4 and gives 100.
                this.frames_now_ = frame;
                if (this.frames_now_ < 0)
                {
                    this.frames_now_ = 0;
                }
                if (this.frames_now_ > this.frames_)
                {
                    this.frames_now_ = this.frames_;
                }
                if (this.frames_now_ == 0)
                {
                    this.now_ = start_;
                }
                else if (this.frames_now_ >= this.frames_)
                {
                    this.now_ = this.end_;
                }
                else
                {
                    now_ = start_ + (this.end_ - this.start_) * Calc((float)this.frames_now_ / (float)this.frames_,
                                                this.point_.x1, this.point_.y1,
                                                this.point_.x2, this.point_.y2);
                }

            }

            /// <summary>
            /// 開始地点か
            /// </summary>
            /// <returns>開始地点ならtrue</returns>
            public bool IsBegin()
            {
                // Exact float comparison; it holds after Set and at frame 0, because those paths
                // assign start_ itself.
                return this.now_ == this.start_;
            }

            /// <summary>
            /// 終了したか
            /// </summary>
            /// <returns>終了していたらtrue</returns>
            public bool IsEnd()
            {
                // Either test is enough. frames_now_ reaching frames_ marks the end even if now_
                // is not exactly end_, and with 0 frames a counter that was just Set already
                // reports ended.
                return (this.now_ == this.end_) || (this.frames_now_ == this.frames_);
            }

            /// <summary>
            /// 現在値の取得
            /// </summary>
            /// <returns></returns>
            public float Get()
            {
                return this.now_;
            }

            /// <summary>
            /// 始めの値の取得
            /// </summary>
            /// <returns>始めの値</returns>
            public float GetStart()
            {
                return this.start_;
            }

            /// <summary>
            /// 終わりの値の取得
            /// </summary>
            /// <returns>終わりの値</returns>
            public float GetEnd()
            {
                return this.end_;
            }

            /// <summary>
            /// かかるフレーム数の取得
            /// </summary>
            /// <returns>かかるフレーム数</returns>
            public int GetFrame()
            {
                return this.frames_;
            }

            /// <summary>
            /// 現在かかっているフレーム数の取得
            /// </summary>
            /// <returns>現在かかっているフレーム数</returns>
            public int GetFrameNow()
            {
                return this.frames_now_;
            }

            /// <summary>
            /// 増やす
            /// </summary>
            public void Inc()
            {
                // Inc moves one frame forward first and snaps to end_ once the count reaches
                // frames_, so calls past the end keep both values pinned. With 3 frames the first
                // two calls pass ratios 1/3 and 2/3 through Calc, and the third sets end_ exactly.
                if ((this.frames_now_ += 1) >= this.frames_)
                {
                    this.now_ = this.end_;
                    this.frames_now_ = this.frames_;
                    return;
                }
                this.now_ = this.start_ + (this.end_ - this.start_) * Calc((float)this.frames_now_ / (float)this.frames_,
                                                this.point_.x1, this.point_.y1,
                                                this.point_.x2, this.point_.y2);
            }

            /// <summary>
            /// 減らす
            /// </summary>
            public void Dec()
            {
                // Dec mirrors Inc: it steps back one frame and snaps to start_ at 0 or below, so
                // the ratio passed to Calc stays strictly between 0 and 1.
                if ((this.frames_now_ -= 1) <= 0)
                {
                    this.now_ = this.start_;
                    this.frames_now_ = 0;
                    return;
                }
                this.now_ = this.start_ + (this.end_ - this.start_) * Calc((float)this.frames_now_ / (float)this.frames_,
                                                this.point_.x1, this.point_.y1,
                                                this.point_.x2, this.point_.y2);
            }

        }

        /// <summary>
        /// 時間で管理するタイマー
        /// </summary>
        public class Timer
        {

            /// <summary>
            /// 現在の値
            /// </summary>
            private float now_;
            /// <summary>
            /// 始まりの値
            /// </summary>
            private float start_;
            /// <summary>
            /// 終わりの値
            /// </summary>
            private float end_;
            /// <summary>
            /// 減衰値
            /// </summary>
            private float subValue_;
            /// <summary>
            /// ベジエ計算に使う制御点
            /// </summary>
            private ControlPoint point_;
            /// <summary>
            /// deltaTimeで計測するタイマー
            /// </summary>
            private DeltaTimer timer = new DeltaTimer();
            /// <summary>
            /// 始まりフラグ
            /// </summary>
            private bool start_flag_;

            /// <summary>
            /// デフォルトコンストラクタ
            /// </summary>
            public Timer()
            {

            }

            /// <summary>
            /// 値の設定
            /// </summary>
            /// <param name="start">始まりの値</param>
            /// <param name="end">終わりの値</param>
            /// <param name="time">かかる時間（秒）</param>
            /// <param name="point">ベジエ計算に使う制御点</param>
            /// <param name="start_flag">開始フラグ</param>
            public void Set(float start, float end, float time, ControlPoint point, bool start_flag = true)
            {
                // Set replaces the wrapped DeltaTimer with a new one that runs at once, but
                // start_flag gates Timer.Update itself: while it is false, Update returns 0. The
                // DeltaTimer runs from start to end over time seconds, yet only its elapsed-time
                // ratio is read.
                this.timer = new DeltaTimer();
                this.timer.Set(start, end, time);

                now_ = start;
                this.start_ = start;
                this.end_ = end;
                this.point_ = point;
                this.start_flag_ = start_flag;
            }

            /// <summary>
            /// 開始する
            /// </summary>
            public void Start()
            {
                // Start moves the value back to start_ and enables Update, but the wrapped timer
                // keeps its elapsed time, which only Reset or Set clear.
                now_ = start_;
                start_flag_ = true;
            }

            /// <summary>
            /// 更新
            /// </summary>
            /// <param name="deltaTime">deltaTime時間</param>
            /// <returns></returns>
            public float Update(float deltaTime)
            {
                // Update returns the change in the value since the previous call, so callers can
                // add it to a position. With start 0, end 10, 1 second and Linear, Update(0.5)
                // returns 5 and Get gives 5. The next Update(0.5) ends the timer and returns the
                // remaining 5, with Get exactly 10.
                if (!start_flag_)
                {
                    return 0.0f;
                }

                this.timer.Update(deltaTime);
                // After the timer has ended, now_ already equals end_, so later calls return 0.
                if (this.timer.IsEnd())
                {
                    this.subValue_ = this.end_ - this.now_;
                    this.now_ = this.end_;
                    return subValue_;
                }
                float lastNow = this.now_;
                // With SetLoop(true) the wrapped timer wraps its elapsed time to 0 instead of
                // ending. The ratio then restarts, now_ jumps back to about start_, and that call
                // returns a step of the opposite sign.
                this.now_ = start_ + (this.end_ - this.start_) * Calc(this.timer.GetCurrentTimeRatio(),
                                                            this.point_.x1, this.point_.y1,
                                                            this.point_.x2, this.point_.y2);
                this.subValue_ = this.now_ - lastNow;
                return this.subValue_;
            }

            /// <summary>
            /// 再生時間を初期化する
            /// </summary>
            public void Reset()
            {
                // Reset rewinds both the value and the wrapped timer's elapsed time but leaves
                // start_flag_ as it is.
                this.now_ = this.start_;
                this.timer.Reset();
            }

            /// <summary>
            /// 逆再生させる
            /// </summary>
            public void Reverse()
            {
                // Reverse swaps the ends and mirrors the elapsed time. With Linear the value
                // carries on from where it was: at 30 percent of a 0-to-10 run now_ is 3, and
                // after reversal the ratio becomes 0.7 of a 10-to-0 run, which is again 3. Curves
                // that are not symmetric give a different value on the next Update.
                float temp = this.start_;
                this.start_ = this.end_;
                this.end_ = temp;
                this.timer.Reverse();
            }

            /// <summary>
            /// 繰り返し再生する
            /// </summary>
            /// <param name="isLoop">true = 繰り返し　false = 繰り返さない</param>
            public void SetLoop(bool isLoop)
            {
                this.timer.SetLoop(isLoop);
            }

            /// <summary>
            /// 終了しているか
            /// </summary>
            /// <returns>true = 終了している　false = 終了してない</returns>
            public bool IsEnd()
            {
                // IsEnd holds once Update has assigned end_ itself; IsEndTime asks the wrapped
                // timer instead.
                return this.now_ == this.end_;
            }


            /// <summary>
            /// 時間が終了しているか
            /// </summary>
            /// <returns></returns>
            public bool IsEndTime()
            {
                return this.timer.IsEnd();
            }

            /// <summary>
            /// 現在の値の取得
            /// </summary>
            /// <returns>現在の値</returns>
            public float Get()
            {
                return this.now_;
            }

            /// <summary>
            /// 始まりの値の取得
            /// </summary>
            /// <returns>始まりの値</returns>
            public float GetStart()
            {
                return this.start_;
            }

            /// <summary>
            /// 終わりの値の取得
            /// </summary>
            /// <returns>終わりの値</returns>
            public float GetEnd()
            {
                return this.end_;
            }
        }

        /// <summary>
        /// ベジエ曲線を移動用に作ったもの
        /// </summary>
        private class PointLine
        {
            /// <summary>
            /// 距離
            /// </summary>
            private int dis_;
            /// <summary>
            /// 距離
            /// </summary>
            private double dis2_;
            /// <summary>
            /// 現在の距離
            /// </summary>
            private double current_dis_;
            /// <summary>
            /// ベジエ曲線の分割
            /// </summary>
            private double[] div_size_;
            /// <summary>
            /// 始まりの点
            /// </summary>
            private NomalPoint start_;
            /// <summary>
            /// 終わりの点
            /// </summary>
            private NomalPoint end_;
            /// <summary>
            /// 曲線制御点1
            /// </summary>
            private NomalPoint ctrl1_;
            /// <summary>
            /// 曲線制御点2
            /// </summary>
            private NomalPoint ctrl2_;
            /// <summary>
            /// 分割精度
            /// </summary>
            private static int DIV_COUNT = 64;

            /// <summary>
            /// 現在位置
            /// </summary>
            private NomalPoint current_ = new NomalPoint();

            /// <summary>
            /// デフォルトコンストラクタ
            /// </summary>
            public PointLine()
            {

            }

            /// <summary>
            /// 値の設定
            /// </summary>
            /// <param name="sx">始まりのx</param>
            /// <param name="sy">始まりのy</param>
            /// <param name="ex">終りのx</param>
            /// <param name="ey">終りのy</param>
            /// <param name="mx1">制御点1のx</param>
            /// <param name="my1">制御点1のy</param>
            /// <param name="start_distance">始まりの距離</param>
            public void Set(int sx, int sy, int ex, int ey, int mx1, int my1, int start_distance = 0)
            {
                // This overload passes the single control point as both inner points of the cubic
                // curve.
                Set(new NomalPoint(sx, sy), new NomalPoint(ex, ey), new NomalPoint(mx1, my1), new NomalPoint(mx1, my1), start_distance);
            }

            /// <summary>
            /// 値の設定
            /// </summary>
            /// <param name="sx">始まりのx</param>
            /// <param name="sy">始まりのy</param>
            /// <param name="ex">終了のx</param>
            /// <param name="ey">終了のy</param>
            /// <param name="mx1">制御点1のx</param>
            /// <param name="my1">制御点1のy</param>
            /// <param name="mx2">制御点2のx</param>
            /// <param name="my2">制御点2のy</param>
            /// <param name="start_distance">始まりの距離</param>
            public void Set(int sx, int sy, int ex, int ey, int mx1, int my1, int mx2, int my2, int start_distance = 0)
            {
                Set(new NomalPoint(sx, sy), new NomalPoint(ex, ey), new NomalPoint(mx1, my1), new NomalPoint(mx2, my2), start_distance);
            }

            /// <summary>
            /// 値の設定
            /// </summary>
            /// <param name="start">始まりの点</param>
            /// <param name="end">終わりの点</param>
            /// <param name="ctrl1">曲線制御点1</param>
            /// <param name="ctrl2">曲線制御点2</param>
            /// <param name="start_distance">始まりの距離</param>
            public void Set(NomalPoint start, NomalPoint end, NomalPoint ctrl1, NomalPoint ctrl2, int start_distance = 0)
            {
                start_ = start;
                end_ = end;
                ctrl1_ = ctrl1;
                ctrl2_ = ctrl2;

                int dx = end_.x - start_.x;
                int dy = end_.y - start_.y;
                // dis_ briefly holds the truncated straight distance from start to end, which
                // MakeDistance_ reads to choose the number of samples.
                dis_ = (int)Math.Sqrt((double)(dx * dx) + (double)(dy * dy));
                // MakeDistance_ returns the truncated sampled arc length, so from here on dis_ is
                // the path length and div_size_.Length is the sample count, at most DIV_COUNT. A
                // straight distance of 30 gives 30 samples; a distance of 500 gives 64.
                dis_ = MakeDistance_(DIV_COUNT);
                // start_distance is the distance along the path at which movement begins;
                // Update(0) then computes current_ there without moving, unless the segment there
                // is of near-zero length.
                current_dis_ = start_distance;
                Update(0f);
            }

            /// <summary>
            /// 更新
            /// </summary>
            /// <param name="add_dis">進める距離</param>
            /// <returns>余り</returns>
            public int Update(float add_dis)
            {
                // 余り
                int ret_dis = 0;
                // When the path length equals the sample count, Update returns 0 without moving or
                // evaluating the curve. This includes identical start and end points, where both
                // are 0.
                if (dis_ == div_size_.Length)
                {
                    return ret_dis;
                }

                //dis2_ / DIV_COUNTで求める方法もあるが
                //画面外に行く理由は区分線の長さがバラバラなのでブレる
                //dis2_ / size.lengthしてジャストな数を出す
                uint div = (uint)((current_dis_ / (dis2_ / div_size_.Length)) + 1.0);
                // The segment index is the current distance divided by the average sampled segment
                // length, plus 1 because div_size_[0] is never filled, clamped to the last index.
                // Example: dis2_ of 128 over 64 samples gives 2 per segment, so a current distance
                // of 10 picks segment 6.
                div = (div_size_.Length > div) ? div : (uint)div_size_.Length - 1;

                //固定距離は前から決められるのでそれを使う
                if (div_size_[div] <= 0.0001f)
                {
                    //移動距離
                    current_dis_ += add_dis;
                    // A near-zero segment advances the distance unscaled and returns without
                    // recomputing current_.
                    return ret_dis;
                }
                //自分がいる固定値
                //手動で進めて速度を一定化してます
                //  (一般的な論文で時間進行の)
                //各距離で均等には下がって来るが
                //分割後は間隔が広くなったり狭くなったりしてブレる
                //それを分割後の間隔を差分で取ってカバーしたもの

                //よくある計算を逆変換して
                //A/B ＝d　　B／A＝１／d
                //A＊１／ｄ = B


                double m = 1.0 / (div_size_[div]);

                //実際に動かす移動距離（カーソルの移動）
                //速度的には一定間隔に感じる
                current_dis_ += m * add_dis;
                // Dividing the step by the normalized segment length makes short samples advance
                // farther and long samples less; a segment at 0.5 of the average turns a step of 2
                // into 4.
                int nx = (int)current_dis_;

                //次に進む距離
                if (nx > dis_)
                {
                    // Movement past the end is clamped to dis_ and the overshoot is returned, so a
                    // caller chaining several lines can pass the remainder on to the next one.
                    ret_dis = nx - dis_;

                    nx = dis_;
                    current_dis_ = dis_;
                }

                // The curve parameter is the truncated distance over the total arc length.
                // current_ is then set from the cubic Bezier weights (1-t)^3, 3(1-t)^2 t, 3(1-t)
                // t^2 and t^3, truncated to integers.
                float t = (float)(nx / dis2_);
                float t2 = 1.0f - t;

                current_.x = (int)((t2 * t2 * t2) * start_.x + (3 * t2 * t2 * t) * ctrl1_.x + (3 * t2 * t * t) * ctrl2_.x + (t * t * t) * end_.x);
                current_.y = (int)((t2 * t2 * t2) * start_.y + (3 * t2 * t2 * t) * ctrl1_.y + (3 * t2 * t * t) * ctrl2_.y + (t * t * t) * end_.y);

                return ret_dis;
            }

            /// <summary>
            /// 指定した距離にいる場所取得する
            /// 指定した場所で計算が狂わないように再計算する
            /// </summary>
            /// <param name="distance">指定距離</param>
            /// <returns>座標</returns>
            public NomalPoint GetDistancePos(int distance)
            {
                // GetDistancePos leaves the line's state unchanged. For each unit of distance it
                // adds the per-segment scale factor Update uses, or 1 for near-zero segments. It
                // then clamps the sum to dis_ and evaluates the curve at t = distance / dis_.
                NomalPoint temp_pos = new NomalPoint();

                double ret = 0.0f;
                // テキトーな精度で測る
                for (int i = 0; i < distance; i++)
                {
                    // Here the segment index is i over dis_ times the sample count, plus 1,
                    // clamped to the last index.
                    uint div = (uint)(((double)i / dis_ * div_size_.Length) + 1);
                    div = (div_size_.Length > div) ? div : (uint)div_size_.Length - 1;

                    double m = (div_size_[div] <= 0.0001f) ? 1.0 : 1.0f / (div_size_[div]);
                    ret += m;
                }

                distance = (int)ret;

                if (distance > dis_)
                {
                    distance = dis_;
                }
                float t = (float)distance / (float)dis_;
                float t2 = 1.0f - t;

                temp_pos.x = (int)((t2 * t2 * t2) * start_.x + (3 * t2 * t2 * t) * ctrl1_.x + (3 * t2 * t * t) * ctrl2_.x + (t * t * t) * end_.x);
                temp_pos.y = (int)((t2 * t2 * t2) * start_.y + (3 * t2 * t2 * t) * ctrl1_.y + (3 * t2 * t * t) * ctrl2_.y + (t * t * t) * end_.y);

                return temp_pos;
            }

            /// <summary>
            /// 距離情報の作成
            /// </summary>
            /// <param name="div"></param>
            /// <returns></returns>
            private int MakeDistance_(int div)
            {
                // MakeDistance_ samples the curve at t = i / n, where n = min(div, dis_). It
                // stores each chord length in div_size_[i] from i = 1 on, so index 0 stays 0, and
                // it keeps their sum in dis2_.
                double total_len = 0;
                //距離がdivを超える時
                dis_ = Math.Min(div, dis_);

                //配列の要素番号をdividに
                div = dis_;
                div_size_ = new double[div];


                NomalPoint p = GetDistancePos_(0);

                //ここで距離計算をして長さを求めています
                for (int i = 1; i < dis_; i++)
                {
                    NomalPoint pp = GetDistancePos_(i);
                    int dx = pp.x - p.x;
                    int dy = pp.y - p.y;
                    //かかった距離を入れています
                    double len = Math.Sqrt((double)(dx * dx) + (double)(dy * dy));
                    total_len += len;
                    div_size_[i] = len;
                    p = pp;
                }
                //平均を求めています
                double avg = (total_len / (div)) + 1.0;


                //誤差修正してベジエ上で一定間隔で球が動けるように調整
                //手動で進めて速度を一定化してます
                //  (一般的な論文で時間進行の)
                //各距離で均等には下がって来るが
                //分割後は間隔が広くなったり狭くなったりしてブレる
                //それを分割後の間隔を差分で取ってカバーしたもの


                dis2_ = total_len;

                // Each chord is divided by the average chord length plus 1. With 4 samples and
                // chords 2, 4 and 6 the total is 12 and the divisor is 12 / 4 + 1 = 4, so the
                // table becomes 0, 0.5, 1 and 1.5.
                for (int i = 0; i < dis_; i++)
                {
                    //3次ベジエ曲線の点間の長さを平均で割る
                    div_size_[i] = div_size_[i] / avg;
                }
                // The returned arc length is truncated to int, so it can be slightly below dis2_.
                return (int)total_len;
            }

            /// <summary>
            /// 指定した距離にいる場所取得
            /// </summary>
            /// <param name="distance"></param>
            /// <returns></returns>
            private NomalPoint GetDistancePos_(int distance)
            {
                NomalPoint temp_pos = new NomalPoint();
                // The parameter divides by dis_, which during MakeDistance_ is the sample count,
                // so i from 0 to n - 1 steps t evenly from 0 to (n - 1) / n.
                float t = (float)distance / (float)dis_;
                float t2 = 1.0f - t;

                temp_pos.x = (int)((t2 * t2 * t2) * start_.x + (3 * t2 * t2 * t) * ctrl1_.x + (3 * t2 * t * t) * ctrl2_.x + (t * t * t) * end_.x);
                temp_pos.y = (int)((t2 * t2 * t2) * start_.y + (3 * t2 * t2 * t) * ctrl1_.y + (3 * t2 * t * t) * ctrl2_.y + (t * t * t) * end_.y);
                return temp_pos;
            }

            /// <summary>
            /// 終了しているか
            /// </summary>
            /// <returns>true:終了/false:移動中</returns>
            public bool IsEnd()
            {
                // IsEnd relies on Update clamping current_dis_ to exactly dis_ once the end is
                // passed.
                return current_dis_ == dis_;
            }

            /// <summary>
            /// 現在の距離
            /// </summary>
            /// <returns></returns>
            public int GetCurrentDistance()
            {
                return (int)current_dis_;
            }

            /// <summary>
            /// 距離
            /// </summary>
            /// <returns></returns>
            public int GetDistance()
            {
                return dis_;
            }

            /// <summary>
            /// 現在の座標
            /// </summary>
            /// <returns></returns>
            public NomalPoint GetCurrentPos()
            {
                // GetCurrentPos returns the live current_ instance, which each Update overwrites,
                // so a caller holding it sees later moves.
                return current_;
            }

            /// <summary>
            /// 始まりの座標
            /// </summary>
            /// <returns></returns>
            public NomalPoint GetStartPos()
            {
                // The point getters return the stored objects themselves, so changing them changes
                // the curve without rebuilding div_size_.
                return start_;
            }

            /// <summary>
            /// 終了の座標
            /// </summary>
            /// <returns></returns>
            public NomalPoint GetEndPos()
            {
                return end_;
            }

            /// <summary>
            /// 曲線制御点1の座標
            /// </summary>
            /// <returns></returns>
            public NomalPoint GetCtrlPos1()
            {
                return ctrl1_;
            }

            /// <summary>
            /// 曲線制御点2の座標
            /// </summary>
            /// <returns></returns>
            public NomalPoint GetCtrlPos2()
            {
                return ctrl2_;
            }
        }
    }

}
