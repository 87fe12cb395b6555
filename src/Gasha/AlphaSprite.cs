/*
 * Fades a SpriteRenderer's alpha along an AnimationCurve sampled by normalized time. Unity's
 * Update drives it, or after SetManualUpdate(true) the owner drives it through Update(float).
 */
using UnityEngine;

namespace Gasha
{
    public class AlphaSprite : MonoBehaviour
    {
        public float endTime = 1f;
        public AnimationCurve alphaData;

        public bool isLoop = true;

        private bool manualUpdate = false;
        private float current;
        private SpriteRenderer render;

        void Start()
        {
            current = 0f;
            render = GetComponent<SpriteRenderer>();
        }

        void Update()
        {
            if (manualUpdate)
            {
                return;
            }

            Update(UnityEngine.Time.deltaTime);
        }

        public void Reset()
        {
            current = 0f;
        }

        public void SetManualUpdate(bool useManual)
        {
            manualUpdate = useManual;
        }

        public void Update(float deltaTime)
        {
            current += deltaTime;
            // Past endTime the curve's value at 1 is applied. A looping sprite restarts at 0;
            // otherwise current keeps growing and the alpha holds at that value.
            if(current >= endTime)
            {
                var color = render.color;
                render.color = new Color(color.r, color.g, color.b, 1f * alphaData.Evaluate(1f));

                if (isLoop)
                {
                    current = 0f;
                }
            }
            else
            {
                var color = render.color;
                // Time is normalized to the range 0 to 1, so with endTime 2 and current 0.5 the
                // curve is read at 0.25.
                render.color = new Color(color.r, color.g, color.b, 1f * alphaData.Evaluate(current / endTime));
            }
        }
    }
}
