// Stand-in for DOTween's shortcut extensions on Transform (DG.Tweening.ShortcutExtensions): each starts a
// tween of the transform's position, scale or rotation, or along a path.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener OnTarget(Tweener tween, object target)
        {
            tween.target = target;
            return tween;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return OnTarget(new ValueTweener<Vector3>(
                () => target.position,
                v => target.position = Snap(v, snapping),
                endValue, duration, Values.Lerp, Values.Add), target);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return OnTarget(new ValueTweener<float>(
                () => target.position.x,
                x =>
                {
                    Vector3 p = target.position;
                    p.x = Values.Snap(x, snapping);
                    target.position = p;
                },
                endValue, duration, Values.Lerp, Values.Add), target);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return OnTarget(new ValueTweener<float>(
                () => target.position.y,
                y =>
                {
                    Vector3 p = target.position;
                    p.y = Values.Snap(y, snapping);
                    target.position = p;
                },
                endValue, duration, Values.Lerp, Values.Add), target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return OnTarget(new ValueTweener<Vector3>(
                () => target.localPosition,
                v => target.localPosition = Snap(v, snapping),
                endValue, duration, Values.Lerp, Values.Add), target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return OnTarget(new ValueTweener<Vector3>(
                () => target.localScale,
                v => target.localScale = v,
                endValue, duration, Values.Lerp, Values.Add), target);
        }

        // Fast takes the shortest way to the end angles; FastBeyond360 turns through the full angles given;
        // WorldAxisAdd adds the given turn to the present rotation about the world axes.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd)
            {
                Quaternion start = Quaternion.identity;
                return OnTarget(new ValueTweener<float>(
                    () =>
                    {
                        start = target.rotation;
                        return 0f;
                    },
                    f =>
                    {
                        Quaternion turn = Quaternion.Euler(endValue.x * f, endValue.y * f, endValue.z * f);
                        target.rotation = mode == RotateMode.WorldAxisAdd ? turn * start : start * turn;
                    },
                    1f, duration, Values.Lerp, Values.Add), target);
            }
            return OnTarget(new ValueTweener<Vector3>(
                () => target.rotation.eulerAngles,
                v => target.rotation = Quaternion.Euler(v.x, v.y, v.z),
                endValue, duration,
                (a, b, t) => Values.Lerp(a, mode == RotateMode.Fast ? Nearest(a, b) : b, t),
                Values.Add), target);
        }

        // Moves along the waypoints, starting from the present position (waypoints are offsets from it when
        // relative), at an even speed; CatmullRom gives a smooth curve through them.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            Tweener tween = null;
            Vector3[] points = null;
            float[] lengths = null;
            tween = new ValueTweener<float>(
                () =>
                {
                    Vector3 start = target.position;
                    points = new Vector3[path.Length + 1];
                    points[0] = start;
                    for (int i = 0; i < path.Length; i++)
                    {
                        points[i + 1] = tween.isRelative ? Values.Add(start, path[i]) : path[i];
                    }
                    lengths = SegmentLengths(points, pathType);
                    return 0f;
                },
                f => target.position = PointOnPath(points, lengths, pathType, f),
                1f, duration, Values.Lerp, null);
            return OnTarget(tween, target);
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Values.Snap(v.x, true), Values.Snap(v.y, true), Values.Snap(v.z, true)) : v;
        }

        static Vector3 Nearest(Vector3 from, Vector3 to)
        {
            return new Vector3(NearestAngle(from.x, to.x), NearestAngle(from.y, to.y), NearestAngle(from.z, to.z));
        }

        static float NearestAngle(float from, float to)
        {
            float diff = (to - from) % 360f;
            if (diff > 180f)
            {
                diff -= 360f;
            }
            else if (diff < -180f)
            {
                diff += 360f;
            }
            return from + diff;
        }

        static Vector3 Segment(Vector3[] p, PathType type, int i, float t)
        {
            Vector3 a = p[i];
            Vector3 b = p[i + 1];
            if (type == PathType.Linear)
            {
                return Values.Lerp(a, b, t);
            }
            Vector3 before = i > 0 ? p[i - 1] : a;
            Vector3 after = i + 2 < p.Length ? p[i + 2] : b;
            float t2 = t * t;
            float t3 = t2 * t;
            return new Vector3(
                CatmullRom(before.x, a.x, b.x, after.x, t, t2, t3),
                CatmullRom(before.y, a.y, b.y, after.y, t, t2, t3),
                CatmullRom(before.z, a.z, b.z, after.z, t, t2, t3));
        }

        static float CatmullRom(float p0, float p1, float p2, float p3, float t, float t2, float t3)
        {
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        static float[] SegmentLengths(Vector3[] p, PathType type)
        {
            var lengths = new float[Math.Max(0, p.Length - 1)];
            for (int i = 0; i < lengths.Length; i++)
            {
                Vector3 last = p[i];
                float length = 0f;
                // Each segment's length comes from a fixed 10 chords. DOTween's DOPath takes this
                // count for CatmullRom paths from its resolution argument, which defaults to 10,
                // and this stub has no such argument.
                for (int step = 1; step <= 10; step++)
                {
                    Vector3 next = Segment(p, type, i, step / 10f);
                    float dx = next.x - last.x, dy = next.y - last.y, dz = next.z - last.z;
                    length += (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
                    last = next;
                }
                lengths[i] = length;
            }
            return lengths;
        }

        static Vector3 PointOnPath(Vector3[] p, float[] lengths, PathType type, float f)
        {
            if (lengths.Length == 0)
            {
                return p[0];
            }
            float total = 0f;
            foreach (float l in lengths)
            {
                total += l;
            }
            float wanted = Math.Max(0f, Math.Min(1f, f)) * total;
            for (int i = 0; i < lengths.Length; i++)
            {
                if (wanted <= lengths[i] || i == lengths.Length - 1)
                {
                    float t = lengths[i] > 0f ? Math.Min(1f, wanted / lengths[i]) : 1f;
                    return Segment(p, type, i, t);
                }
                wanted -= lengths[i];
            }
            return p[p.Length - 1];
        }
    }

    // Stand-in for DOTween's UI module (DOTweenModuleUI): tweens of RectTransform anchors; the Image and
    // Slider tweens are in DOTweenModuleUI.Graphics.cs.
    public static partial class DOTweenModuleUI
    {
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            var tween = new ValueTweener<float>(
                () => target.anchoredPosition.x,
                x =>
                {
                    Vector2 p = target.anchoredPosition;
                    p.x = Values.Snap(x, snapping);
                    target.anchoredPosition = p;
                },
                endValue, duration, Values.Lerp, Values.Add);
            tween.target = target;
            return tween;
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            var tween = new ValueTweener<float>(
                () => target.anchoredPosition.y,
                y =>
                {
                    Vector2 p = target.anchoredPosition;
                    p.y = Values.Snap(y, snapping);
                    target.anchoredPosition = p;
                },
                endValue, duration, Values.Lerp, Values.Add);
            tween.target = target;
            return tween;
        }
    }
}
