// Stand-in for DOTween's static entry class (DG.Tweening.DOTween): generic tweens through a getter and a
// setter, sequences, and KillAll.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// To exists here only for float, Vector2 and Color values, while DOTween also has overloads
    /// for Vector3, int, Quaternion and other types.
    /// </summary>
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(() => getter(), v => setter(v), endValue, duration, Values.Lerp, Values.Add);
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return new ValueTweener<Vector2>(() => getter(), v => setter(v), endValue, duration, Values.Lerp, Values.Add);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new ValueTweener<Color>(() => getter(), v => setter(v), endValue, duration, Values.Lerp, Values.Add);
        }

        // Tweens only the alpha of a colour, leaving its other channels as the getter gives them.
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(
                () => getter().a,
                a =>
                {
                    Color c = getter();
                    c.a = a;
                    setter(c);
                },
                endValue, duration, Values.Lerp, Values.Add);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        // Kills every tween, first sending it to its end when complete is true; returns how many were killed.
        public static int KillAll(bool complete = false)
        {
            int killed = 0;
            foreach (var tween in TweenManager.Snapshot())
            {
                if (!tween.active)
                {
                    continue;
                }
                if (complete)
                {
                    tween.DoComplete(true);
                }
                tween.DoKill();
                killed++;
            }
            return killed;
        }
    }

    // Interpolation and addition for the value kinds the tweens move.
    internal static class Values
    {
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        public static float Add(float a, float b)
        {
            return a + b;
        }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t));
        }

        public static Vector2 Add(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        }

        public static Vector3 Add(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Color Lerp(Color a, Color b, float t)
        {
            return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        }

        public static Color Add(Color a, Color b)
        {
            return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
        }

        public static float Snap(float v, bool snapping)
        {
            return snapping ? (float)System.Math.Round(v) : v;
        }
    }
}
