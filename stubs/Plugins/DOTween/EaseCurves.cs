// Stand-in for DOTween's easing functions: maps a 0..1 time fraction to a 0..1 eased fraction.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Any ease not listed here, such as OutQuart, Back, Elastic or Bounce, falls back to OutQuad,
    /// while DOTween computes each with its own curve.
    /// </summary>
    internal static class EaseCurves
    {
        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine:
                    return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    {
                        float u = 1f - t;
                        return 1f - u * u * u;
                    }
                case Ease.InOutCubic:
                    return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
                default:
                    // Ease.OutQuad, also DOTween's default ease
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }
}
