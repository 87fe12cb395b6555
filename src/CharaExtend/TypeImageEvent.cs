using UnityEngine;

namespace CharaExtend
{
    public class TypeImageEvent : MonoBehaviour {

        #region メンバ変数
        private int AnimationIndex = -1;
        public ImageData[] AnimationData;
        private bool AutoDelete = false;
        private int[] playsIndex;
        private bool playsDelete;
        private int playsNumber = -1;
        // イベント終了時のコールバック
        private EndCallback endCallback;
        private bool manualUpdate = false;
        #endregion


        #region unity標準メンバ
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (manualUpdate) return;

            Update(Time.deltaTime);
        }
        #endregion


        #region メンバ関数

        // デリゲート
        public delegate void EndCallback();

        // コールバックの設定
        public void SetEndCallback(EndCallback endCallback)
        {
            this.endCallback = () => { };
            this.endCallback = endCallback;
        }

        public void SetManualUpdate(bool useManual)
        {
            manualUpdate = useManual;
        }

        // 指定したアニメーション描画を行います
        public void Play(int index, bool endDelete = false)
        {
            for (int i = 0; i < AnimationData.Length; i++)
            {
                AnimationData[i].Play(index);
            }

            AnimationIndex = index;
            AutoDelete = endDelete;
        }

        // 指定したアニメーションを指定された配列で複数回描画を行います
        public void Plays(bool endDelete, params int[] index)
        {
            playsIndex = index;
            playsNumber = 0;
            playsDelete = endDelete;
            Play(playsIndex[playsNumber], playsIndex.Length == 1 && endDelete);
        }

        // 停止
        public void Stop(bool callback = false)
        {
            for (int i = 0; i < AnimationData.Length; i++)
            {
                AnimationData[i].Stop();
            }

            AnimationIndex = -1;
            playsNumber = -1;
            if (callback && endCallback != null) endCallback();

        }

        // スキップ
        public void Skip(bool callback = false)
        {
            for (int i = 0; i < AnimationData.Length; i++)
            {
                AnimationData[i].Skip();
            }

            AnimationIndex = -1;
            playsNumber = -1;
            if (callback && endCallback != null) endCallback();
        }

        // 更新
        public void Update(float deltatime)
        {
            if (AnimationIndex == -1) return;

            bool isEnd = true;

            for (int i = 0; i < AnimationData.Length; i++)
            {
                AnimationData[i].Update(deltatime);
                isEnd &= AnimationData[i].IsEnd();
            }

            if (isEnd)
            {
                if (playsNumber != -1)
                {
                    playsNumber++;
                    if (playsNumber < playsIndex.Length)
                    {
                        bool endDelete = playsNumber == playsIndex.Length - 1 && playsDelete;
                        Play(playsIndex[playsNumber], endDelete);
                        return;
                    }
                    else
                    {
                        playsNumber = -1;
                    }
                }

                AnimationIndex = -1;
                if (endCallback != null) endCallback();
                if (AutoDelete) Destroy(this.gameObject);
            }
        }

        #endregion


        // 移動設定enum
        public enum MovePoint
        {
            Linear,
            EaseIn,
            EaseOut,
            EaseInOut,
            EaseInBack,
            EaseOutBack,
            EaseInOutBack,
        }

        // 種類の制御
        [System.Serializable]
        public struct TypeAnimationData
        {
            public ImageData[] imageData;

            public void Play(int index)
            {
                if (imageData.Length <= index) return;
            }
        }

        // 再生イメージの制御
        [System.Serializable]
        public struct ImageData
        {
            public Transform imageObject;
            public ImageMovePoint[] point;
            private int eventState;
            private bool delay;
            private Priratix.Bezier.Timer eventTimer;


            public void Init()
            {
                eventState = -1;
                delay = false;
                if (eventTimer == null) eventTimer = new Priratix.Bezier.Timer();
            }

            public void Play(int state)
            {
                if (eventTimer == null) Init();
                if (point == null) return;
                if (point.Length <= state) { eventState = -1; return; }

                eventState = state;
                // 表示初期化を設定
                imageObject.localPosition = point[eventState].startPos;
                imageObject.localScale = point[eventState].startScale;

                // イベント時間の設定
                if (point[eventState].delayTime == 0)
                {
                    eventTimer.Set(0, 1, point[eventState].time, PointToBezier(point[eventState].movePoint), true);
                    delay = false;
                }
                else
                {
                    eventTimer.Set(0, 1, point[eventState].delayTime, Priratix.Bezier.Linear, true);
                    delay = true;
                }

            }

            public void Stop()
            {
                // 止まっている時は処理しない
                if (eventState == -1) return;

                imageObject.localPosition = point[eventState].startPos;
                imageObject.localScale = point[eventState].startScale;

                eventState = -1;

            }

            public void Skip()
            {
                // 止まっている時は処理しない
                if (eventState == -1) return;

                imageObject.localPosition = point[eventState].endPos;
                imageObject.localScale = point[eventState].endScale;

                eventState = -1;
            }

            public bool Update(float deltatime)
            {
                if (eventState == -1) return false;
                if (eventTimer.IsEnd()) return false;

                eventTimer.Update(deltatime);

                if (delay)
                {
                    if (eventTimer.IsEnd())
                    {
                        delay = false;
                        eventTimer.Set(0, 1, point[eventState].time, PointToBezier(point[eventState].movePoint), true);
                    }
                }
                else
                {

                    // 座標の反映
                    float s = eventTimer.Get();
                    imageObject.localPosition = BezierLerp(ref point[eventState].startPos, ref point[eventState].endPos, s);
                    imageObject.localScale = BezierLerp(ref point[eventState].startScale, ref point[eventState].endScale, s);

                    // 終了判定
                    if (eventTimer.IsEnd())
                    {
                        eventState = -1;
                        return true;
                    }
                }
                return false;
            }

            public bool IsEnd()
            {
                return eventState == -1;
            }

            private Priratix.Bezier.ControlPoint PointToBezier( MovePoint point )
            {
                switch(point)
                {
                    case MovePoint.Linear: return Priratix.Bezier.Linear;
                    case MovePoint.EaseIn: return Priratix.Bezier.EaseIn;
                    case MovePoint.EaseOut: return Priratix.Bezier.EaseOut;
                    case MovePoint.EaseInOut: return Priratix.Bezier.EaseInOut;
                    case MovePoint.EaseInBack: return Priratix.Bezier.EaseInBack;
                    case MovePoint.EaseOutBack: return Priratix.Bezier.EaseOutBack;
                    case MovePoint.EaseInOutBack: return Priratix.Bezier.EaseInOutBack;
                    default: return Priratix.Bezier.Linear;
                }
            }

            private Vector3 BezierLerp( ref Vector3 a, ref Vector3 b, float value )
            {
                 return a + (b - a) * value;
            }

        }

        // 画像の移動制御
        [System.Serializable]
        public struct ImageMovePoint
        {
            public float delayTime;                // 開始までかかる時間
            public Vector3 startPos;
            public Vector3 endPos;
            public Vector3 startScale;
            public Vector3 endScale;
            public MovePoint movePoint;
            public float time;

        }
    }

}
