/*
 * Drives a set of ring effect parts from outside calls. SpeedChange forwards one step index to
 * every SpeedObject, which sets its RotateSprite to that step's speed and time or back to its
 * default. AlphaOn and AlphaOff start per-object fades, and this component's Update advances them
 * each frame with Time.deltaTime. A fade runs in two phases on one timer, a hold for the delay and
 * then the visible fade, and it stops by itself. The optional particle ring is stopped in Start
 * and runs only between RingStart and RingStop.
 */
using UnityEngine;
using Gasha;

namespace EffectSource
{
    public class CircleSpeedChanger : MonoBehaviour
    {
        [System.Serializable]
        public struct SpeedObject
        {
            public RotateSprite rotateSprite;
            public float defaultSpeed;
            public SpeedData[] speedData;

            /// <summary>
            /// An index past the end of speedData returns the sprite to defaultSpeed with a time of
            /// 0. For example, with two entries, index 2 or higher restores the default.
            /// </summary>
            public void SpeedChange(int index)
            {
                if (speedData.Length <= index)
                {
                    rotateSprite.SpeedChange(defaultSpeed, 0f);
                    return;
                }

                rotateSprite.SpeedChange(speedData[index].speed, speedData[index].time);
            }
        }

        [System.Serializable]
        public class AlphaObject
        {
            public enum Mode
            {
                Idle,

                On,
                Off,
            }

            public SpriteRenderer renderer;
            public float minAlpha;
            public float onDelay = 1f;
            public float onTime = 1f;
            public float offDelay = 1f;
            public float offTime = 1f;

            public float maxAlpha = 1f;

            /// <summary>
            /// On and Off mark the delay hold and Idle marks the visible fade. When the Idle fade
            /// ends, alphaStart is cleared.
            /// </summary>
            private Mode mode;
            private bool alphaStart;
            private Priratix.DeltaTimer alphaData = new Priratix.DeltaTimer();

            public void AlphaOn()
            {
                // During the onDelay hold the timer runs but the colour is not written, so the
                // sprite stays at the alpha 0 set below until the fade phase starts.
                alphaData.Set(minAlpha, maxAlpha, onDelay, true);
                renderer.color = new Color(1f, 1f, 1f, 0f);
                alphaStart = true;
                mode = Mode.On;
            }

            public void AlphaOff()
            {
                alphaData.Set(maxAlpha, minAlpha, offDelay, true);
                renderer.color = new Color(1f, 1f, 1f, 1f);
                alphaStart = true;
                mode = Mode.Off;
            }

            public void AlphaOffFixed()
            {
                renderer.color = new Color(1f, 1f, 1f, 0f);
                alphaStart = false;
                mode = Mode.Idle;
                // Leaves the object in Idle with alphaStart cleared, so Update returns at once and
                // the sprite stays hidden until the next AlphaOn or AlphaOff.
                alphaData.Set(0f, 0f, 0f, true);
            }

            public void Update(float deltaTime)
            {
                if (!alphaStart)
                {
                    return;
                }

                alphaData.Update(deltaTime);
                // Only the fade phase writes the colour; the On and Off holds keep the value set
                // by AlphaOn or AlphaOff.
                if (mode == Mode.Idle)
                {
                    renderer.color = new Color(1f, 1f, 1f, alphaData.GetCurrentValue());
                }

                if (alphaData.IsEnd())
                {
                    // When a hold ends, the same timer is re-armed for the fade. With onDelay 1
                    // and onTime 0.5, AlphaOn shows nothing for one second, then fades from
                    // minAlpha to maxAlpha over half a second.
                    if (mode == Mode.On)
                    {
                        alphaData.Set(minAlpha, maxAlpha, onTime, true);
                        mode = Mode.Idle;
                    }
                    else if (mode == Mode.Off)
                    {
                        alphaData.Set(maxAlpha, minAlpha, offTime, true);
                        mode = Mode.Idle;
                    }
                    else
                    {
                        alphaStart = false;
                    }
                }
            }
        }

        [System.Serializable]
        public struct SpeedData
        {
            public float speed;
            public float time;
        }

        public SpeedObject[] speedObject;
        public AlphaObject[] alphaObject;

        public ParticleSystem ring;

        // Use this for initialization
        void Start()
        {
            if (ring)
            {
                ring.Stop();
            }
        }

        // Update is called once per frame
        void Update()
        {
            float deltaTime = Time.deltaTime;

            for (int i = 0; i < alphaObject.Length; i++)
            {
                alphaObject[i].Update(deltaTime);
            }
        }

        public void SpeedChange(int index)
        {
            for (int i = 0; i < speedObject.Length; i++)
            {
                speedObject[i].SpeedChange(index);
            }
        }

        public void RingStart()
        {
            if (ring)
            {
                ring.Play();
            }
        }

        public void RingStop()
        {
            if (ring)
            {
                ring.Stop();
            }
        }

        public void AlphaOn(int index)
        {
            // Out-of-range indices are clamped to the nearest object, so with three objects index
            // 5 drives object 2 and -1 drives object 0.
            index = Mathf.Clamp(index, 0, alphaObject.Length - 1);
            alphaObject[index].AlphaOn();
        }

        public void AlphaAllOn()
        {
            for (int i = 0; i < alphaObject.Length; i++)
            {
                alphaObject[i].AlphaOn();
            }
        }

        public void AlphaOff(int index)
        {
            index = Mathf.Clamp(index, 0, alphaObject.Length - 1);
            alphaObject[index].AlphaOff();
        }

        public void AlphaAllOff()
        {
            for (int i = 0; i < alphaObject.Length; i++)
            {
                alphaObject[i].AlphaOff();
            }
        }

        public void AlphaAllOffFixed()
        {
            foreach (var alpha in alphaObject)
            {
                alpha.AlphaOffFixed();
            }
        }
    }
}
