/*
 * Moves a value linearly from start to end over a length of time, advanced by the deltas the
 * caller passes to Update. Besides the current value it records deltaValue, the change made by the
 * last Update, so callers can apply increments. A new timer reports ended and ignores Update until
 * Set is called. Set's isStart flag decides whether it runs at once or waits for Start or
 * StartOnce, and SetLoop makes it wrap to zero instead of ending.
 */
using System;
using UnityEngine;

namespace Priratix
{
    /// <summary>
    /// deltaTimeで計測するタイマー
    /// </summary>
    public class DeltaTimer
    {
        /// <summary>
        /// deltaTimeで計算するため変動値
        /// </summary>
        private float deltaValue;
        /// <summary>
        /// 現在の数値
        /// </summary>
        private float currentTime;
        /// <summary>
        /// 開始の数値
        /// </summary>
        private float start;
        /// <summary>
        /// 終了の数値
        /// </summary>
        private float end;
        /// <summary>
        /// 時間
        /// </summary>
        private float time;
        /// <summary>
        /// ループフラグ
        /// </summary>
        private bool isLoop;
        /// <summary>
        /// 開始フラグ
        /// </summary>
        private bool isStart;
        /// <summary>
        /// 終了フラグ
        /// </summary>
        private bool isEnd = true;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public DeltaTimer()
        {
        }
        /// <summary>
        /// 値の設定
        /// </summary>
        /// <param name="start">開始の数値</param>
        /// <param name="end">終了の数値</param>
        /// <param name="time">時間</param>
        /// <param name="isStart">開始フラグ</param>
        public void Set(float start, float end, float time, bool isStart = true)
        {
            // Set keeps any earlier SetLoop choice; all progress restarts.
            isEnd = false;
            // 開始フラグ
            this.isStart = isStart;
            // 始まりの値
            this.start = start;
            // 終わりの値
            this.end = end;
            // かかる時間
            this.time = time;
            // 計算する値
            this.deltaValue = 0.0f;
            // タイマーの値
            this.currentTime = 0.0f;
        }
        /// <summary>
        /// 値の設定
        /// </summary>
        /// <param name="value"></param>
        public void SetValue(float value)
        {

            // SetValue pins start and end to value with zero length. GetCurrentValue then returns
            // value, and IsEnd is true at once because currentTime equals time.
            this.isLoop = false;
            this.isEnd = false;
            // 計算する値
            this.deltaValue = value;
            // 始まりの値
            this.end = value;
            // 終わりの値
            this.start = value;
            // タイマーの値
            this.currentTime = 0.0f;
            // かかる時間
            this.time = 0.0f;
        }

        /// <summary>
        /// 繰り返し処理を設定
        /// </summary>
        /// <param name="isLoop">true...繰り返しあり / false...繰り返し無し</param>
        public void SetLoop(bool isLoop)
        {
            this.isLoop = isLoop;
        }
        /// <summary>
        /// リセット
        /// 終了フラグと計算する値と現在の数値を初期化
        /// </summary>
        public void Reset()
        {
            // Reset keeps isStart, so a timer that was never started still waits for Start.
            this.isEnd = false;
            this.deltaValue = 0f;
            this.currentTime = 0.0f;
        }

        /// <summary>
        /// 始まりの値と終わりの値入れ替える
        /// 現在の数値を入れ替える
        /// </summary>
        public void Reverse()
        {
            // Reverse mirrors the elapsed time, so the value is unchanged. With start 0, end 255
            // and 0.5 seconds, an elapsed time of 0.1 gives 51; after reversal the elapsed time is
            // 0.4 of a 255-to-0 run, again 51.
            float temp = start;
            isEnd = false;
            start = end;
            end = temp;
            currentTime = this.time - currentTime;
            deltaValue = 0f;
        }
        /// <summary>
        /// 開始
        /// 計算する値と現在の数値を初期化し開始フラグをたてる
        /// </summary>
        public void Start()
        {
            this.deltaValue = 0.0f;
            this.currentTime = 0.0f;
            this.isStart = true;
        }
        /// <summary>
        /// 既に開始状態の時開始させない
        /// </summary>
        public void StartOnce()
        {
            // StartOnce leaves a running timer alone, so it can be called every frame, while Start
            // always rewinds.
            if (isStart)
            {
                return;
            }
            this.deltaValue = 0.0f;
            this.currentTime = 0.0f;
            this.isStart = true;
        }

        /// <summary>
        /// 開始フラグの状態を取得
        /// </summary>
        /// <returns></returns>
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
        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="time">deltaTime</param>
        public void Update(float time)
        {
            // 終了フラグが立っていたら変動値を0にして処理を終了
            if (isEnd)
            {
                deltaValue = 0f;
                return;
            }
            // 開始していない時は処理しない
            if (!isStart)
            {
                return;
            }

            // Elapsed time is clamped to time, and deltaValue is the share of end minus start for
            // the time actually added. With start 0, end 255 and time 0.5, Update(0.1) gives
            // deltaValue 51. An Update(0.3) at elapsed 0.4 adds only 0.1, again giving 51, and
            // ends the timer. With time 0 the whole difference comes in one step.
            float temp = this.currentTime;
            // 引数で渡されたtime分を現在の数値に加算、もし終了時の値が現在の数値より小さければ終了時の値を返す。
            this.currentTime = Math.Min(this.currentTime + time, this.time);
            // まえのフレームで計算された差分
            float temp2 = this.currentTime - temp;

            // 開始値と終了値の差 * 現在の数値 / 終了時の数値
            this.deltaValue = this.time == 0f ? (end - start) : (end - start) * temp2 / this.time;
            // 繰り返しフラグと終了条件式の判定
            if ((this.currentTime == this.time))
            {
                // Looping wraps elapsed time to 0 and never sets isEnd, so the timer keeps
                // running. Without looping, isEnd makes later updates report deltaValue 0.
                if (isLoop)
                {
                    this.currentTime = 0.0f;
                }
                else
                {
                    this.isEnd = true;
                }
            }
        }

        /// <summary>
        /// 数値を変更し終了さ
        /// </summary>
        public void SetEnd()
        {
            // SetEnd starts the timer if needed, rewinding it in that case, then adds exactly the
            // remaining time, so the value lands on end. A timer that has already ended is left as
            // it is.
            this.StartOnce();
            this.Update(this.time - this.currentTime);
        }

        /// <summary>
        /// 数値の増減が終了しているか
        /// </summary>
        /// <returns></returns>
        public bool IsEnd()
        {
            // A zero-length timer reports ended as soon as it is Set, since elapsed time 0 equals
            // time 0.
            return isEnd || currentTime == time;
        }
        /// <summary>
        /// 変動値を取得
        /// </summary>
        /// <returns></returns>
        public float GetDeltaValue()
        {
            return deltaValue;
        }
        /// <summary>
        /// 現在の数値を取得
        /// </summary>
        /// <returns></returns>
        public float GetCurrentValue()
        {
            // With zero length the value is end at once. Otherwise it is the linear blend at
            // elapsed time over total time, computed directly rather than summed from deltaValue.
            if (time == 0f)
            {
                return end;
            }
            return start + (end - start) * currentTime / time;
        }

        public float GetEndTime()
        {
            return time;
        }
        /// <summary>
        /// 現在の再生時間を取得
        /// </summary>
        /// <returns></returns>
        public float GetCurrentTime()
        {
            return currentTime;
        }

        /// <summary>
        /// 現在の再生時間から全体の再生時間を割り進行度を取得
        /// </summary>
        /// <returns></returns>
        public float GetCurrentTimeRatio()
        {
            try
            {
                // A zero length reports full progress, 1.
                if (time == 0f)
                {
                    return 1.0f;
                }
                return currentTime / time;
            }
            catch
            {
                // 0で割ると - ∞ が出る
                return 1.0f;
            }
        }
    }
}
