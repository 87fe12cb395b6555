/*
 * Plays tweened position and scale steps on a group of transforms. Play(index) starts step index
 * on every ImageData, and Update advances them all until each reports IsEnd. Plays queues several
 * step indices and starts the next one each time the whole group finishes. When the last step
 * ends, endCallback runs and, if requested, the GameObject is destroyed. Stop and Skip end early
 * by snapping to the start or end pose, and SetManualUpdate(true) hands the per-frame updates to
 * the owner.
 */
using UnityEngine;

namespace Rebirth {
    public class TypeImageEvent : MonoBehaviour {
        public ImageData[] AnimationData;
        /// <summary>
        /// A value of -1 means nothing is playing, which makes Update return at once.
        /// </summary>
        private int AnimationIndex = -1;
        private bool AutoDelete;

        void Start()
        {
        }

        void Update()
        {
            if (manualUpdate)
            {
                return;
            }

            Update(Time.deltaTime);
        }

        private int[] playsIndex;
        /// <summary>
        /// Position in playsIndex during a Plays sequence; -1 means a single Play with no queue.
        /// </summary>
        private int playsNumber = -1;
        private bool playsDelete = false;
        private bool manualUpdate = false;

        public delegate void EndCallback();
        private EndCallback endCallback;

        public void SetEndCallback(EndCallback endCallback)
        {
            this.endCallback = new EndCallback(() => { });
            this.endCallback = endCallback;
        }
        public void SetManualUpdate(bool useManual)
        {
            manualUpdate = useManual;
        }
        public void Play(int index, bool endDelete = false)
        {
            for (int i = 0; i < AnimationData.Length; i++)
            {
                // ImageData is a struct, and calling Play on the array element changes the stored
                // element. Copying it to a local first would lose that state.
                AnimationData[i].Play(index);
            }
            AnimationIndex = index;
            AutoDelete = endDelete;
        }

        public void Plays(bool endDelete, params int[] index)
        {
            playsIndex = index;
            playsNumber = 0;
            playsDelete = endDelete;
            // Only the last index gets endDelete, so a sequence is destroyed only after its final
            // step. Plays(true, 0, 2) runs step 0 with AutoDelete false, then step 2 with
            // AutoDelete true.
            Play(playsIndex[playsNumber], playsNumber == playsIndex.Length - 1 ? playsDelete : false);
        }

        /// <summary>
        /// Returns every image to its current step's start pose and cancels the sequence. The end
        /// callback runs only when asked, and this method never destroys the object.
        /// </summary>
        public void Stop(bool callback = false)
        {
            for (int i = 0; i < AnimationData.Length; i++)
            {
                AnimationData[i].Stop();
            }
            AnimationIndex = -1;
            playsNumber = -1;

            if (callback)
            {
                if (endCallback != null)
                {
                    endCallback();
                }
            }
        }

        /// <summary>
        /// Works like Stop but leaves every image at its current step's end pose.
        /// </summary>
        public void Skip(bool callback = false)
        {
            for (int i = 0; i < AnimationData.Length; i++)
            {
                AnimationData[i].Skip();
            }
            AnimationIndex = -1;
            playsNumber = -1;

            if (callback)
            {
                if (endCallback != null)
                {
                    endCallback();
                }
            }
        }

        public void Update(float deltatime)
        {
            if (AnimationIndex == -1)
            {
                return;
            }

            bool allEnd = true;
            for (int i = 0; i < AnimationData.Length; i++)
            {
                AnimationData[i].Update(deltatime);

                // An image with no step at the current index is already ended, so it never holds
                // up the group.
                allEnd = allEnd && AnimationData[i].IsEnd();
            }
            if (allEnd)
            {
                if(playsNumber != -1)
                {
                    // Moves to the next queued index. Once the last step has finished, control
                    // goes to the callback and the optional destroy.
                    if(++playsNumber < playsIndex.Length)
                    {
                        Play(playsIndex[playsNumber], playsNumber == playsIndex.Length - 1 ? playsDelete : false);
                    }
                    else
                    {
                        playsNumber = -1;
                        AnimationIndex = -1;

                        if (endCallback != null)
                        {
                            endCallback();
                        }

                        if (AutoDelete)
                        {
                            Destroy(this.gameObject);
                        }
                    }
                }
                else
                {
                    playsNumber = -1;
                    AnimationIndex = -1;

                    if (endCallback != null)
                    {
                        endCallback();
                    }

                    if (AutoDelete)
                    {
                        Destroy(this.gameObject);
                    }
                }
            }
        }

        public enum MovePoint
        {
            Linear = 0,
            EaseIn,
            EaseOut,
            EaseInOut,
            EaseInBack,
            EaseOutBack,
            EaseInOutBack,
        }

        [System.Serializable]
        public struct ImageMovePoint
        {
            /// <summary>
            /// Seconds to hold at the start pose before the move begins; 0 starts the move at once.
            /// </summary>
            public float delayTime;

            public Vector3 startPos;
            public Vector3 endPos;

            public Vector3 startScale;
            public Vector3 endScale;

            public MovePoint movePoint;
            /// <summary>
            /// Duration of the move in seconds, eased by movePoint.
            /// </summary>
            public float time;
        }

        [System.Serializable]
        public struct ImageData
        {
            public Transform imageObject;

            public ImageMovePoint[] point;

            /// <summary>
            /// Index of the running step, or -1 when idle, stopped, skipped or finished.
            /// </summary>
            private int eventState;
            /// <summary>
            /// True while the hold before the move is running on eventTimer.
            /// </summary>
            private bool delay;

            private Priratix.Bezier.Timer eventTimer;

            public void Init()
            {
                eventState = -1;
                delay = false;

                if (eventTimer == null)
                {
                    eventTimer = new Priratix.Bezier.Timer();
                }
            }

            /// <summary>
            /// Sets the start pose right away, even when a delay follows. An index past the end of
            /// point leaves the image idle and untouched.
            /// </summary>
            public void Play(int state)
            {
                if (eventTimer == null)
                {
                    Init();
                }

                // With no steps the state is left as is; a first Play has already gone through
                // Init, so the state stays -1.
                if (point == null)
                {
                    return;
                }

                if (point.Length <= state)
                {
                    eventState = -1;
                    return;
                }

                eventState = state;

                imageObject.localPosition = point[eventState].startPos;
                imageObject.localScale = point[eventState].startScale;

                if(point[eventState].delayTime == 0f)
                {
                    eventTimer.Set(0f, 1f, point[eventState].time, PointToBezier(point[eventState].movePoint));
                    delay = false;
                }
                else
                {
                    // The hold reuses the same timer with a linear curve over delayTime, and
                    // Update swaps in the move when the hold ends.
                    eventTimer.Set(0f, 1f, point[eventState].delayTime, Priratix.Bezier.Linear);
                    delay = true;
                }
            }

            public void Stop()
            {
                if (eventState == -1)
                {
                    return;
                }

                imageObject.localPosition = point[eventState].startPos;
                imageObject.localScale = point[eventState].startScale;

                eventState = -1;
            }

            public void Skip()
            {
                if (eventState == -1)
                {
                    return;
                }

                imageObject.localPosition = point[eventState].endPos;
                imageObject.localScale = point[eventState].endScale;

                eventState = -1;
            }

            /// <summary>
            /// Returns true only in the frame the move finishes; delay and idle frames return
            /// false.
            /// </summary>
            public bool Update(float deltatime)
            {
                if (eventState == -1)
                {
                    return false;
                }

                if (eventTimer.IsEnd())
                {
                    return false;
                }

                eventTimer.Update(deltatime);

                if(delay)
                {
                    if (eventTimer.IsEnd())
                    {
                        delay = false;

                        eventTimer.Set(0f, 1f, point[eventState].time, PointToBezier(point[eventState].movePoint));
                    }
                }
                else
                {
                    float rate = eventTimer.Get();

                    // With start (0,0,0), end (10,0,0) and rate 0.3, the image sits at (3,0,0).
                    // BezierLerp does not clamp, so a rate outside 0 to 1 carries the image past
                    // the endpoints.
                    imageObject.localPosition = BezierLerp(ref point[eventState].startPos, ref point[eventState].endPos, rate);
                    imageObject.localScale = BezierLerp(ref point[eventState].startScale, ref point[eventState].endScale, rate);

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

            /// <summary>
            /// MovePoint.EaseInOut has no case here and goes through default to Linear, as does any
            /// unlisted value.
            /// </summary>
            private Priratix.Bezier.ControlPoint PointToBezier(MovePoint point)
            {
                switch (point)
                {
                    case MovePoint.Linear:
                        return Priratix.Bezier.Linear;
                    case MovePoint.EaseIn:
                        return Priratix.Bezier.EaseIn;
                    case MovePoint.EaseOut:
                        return Priratix.Bezier.EaseOut;
                    case MovePoint.EaseInBack:
                        return Priratix.Bezier.EaseInBack;
                    case MovePoint.EaseOutBack:
                        return Priratix.Bezier.EaseOutBack;
                    case MovePoint.EaseInOutBack:
                        return Priratix.Bezier.EaseInOutBack;
                    default:
                        return Priratix.Bezier.Linear;
                }
            }

            private Vector3 BezierLerp(ref Vector3 a, ref Vector3 b, float value)
            {
                return a + (b - a) * value;
            }
        }

        [System.Serializable]
        public struct TypeAnimationData
        {
            public ImageData[] imageData;
            
            public void Play(int index)
            {
                if (imageData.Length <= index)
                {
                    return;
                }
            }
        }
    }
}
