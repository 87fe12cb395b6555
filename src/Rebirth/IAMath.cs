/*
 * Static geometry helpers for transforms and vectors: a distance-and-angle test for a region in
 * front of a transform, a default animation curve, straight-line interpolation and a quadratic
 * Bezier point.
 */
using UnityEngine;

namespace Rebirth
{
    /// <summary>
    /// 数学関係を入れている
    /// </summary>
    public static class IAMath
    {
        /// <summary>
        /// 扇の当たり判定
        /// </summary>
        /// <param name="center">扇の中心</param>
        /// <param name="target">扇に入れたいもの</param>
        /// <param name="distance">扇の半径</param>
        /// <param name="angle">扇の210みたいな角度</param>
        /// <returns></returns>
        public static bool HitDistanceAndArc(Transform center, Transform target, float distance, float angle)
        {
            float dis = Vector3.Distance(center.position, target.position);
            // Vector3.Angle gives 0 to 180 degrees in 3D, so the test is a cone around
            // center.forward rather than a flat sector. An angle of 210 accepts targets up to 105
            // degrees off forward.
            float ang = Vector3.Angle(target.position - center.position, center.forward);
            return (dis <= distance && Mathf.Abs(ang) <= angle / 2);
        }

        /// <summary>
        /// デフォルトのカーブ
        /// </summary>
        /// <returns></returns>
        public static AnimationCurve DefaultCurve()
        {
            // The keys run from value 0 at time 0 to 1 at time 1, with tangent 1 leaving the first
            // key and entering the last, and 0 at the outer ends.
            return new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
        }


        /// <summary>
        /// 数学　ベジェの線形補間
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Vector3 BezierLerp(ref Vector3 a, ref Vector3 b, float value)
        {
            // value 0 gives a and 1 gives b, and values outside 0 to 1 extrapolate; the ref
            // arguments are only read.
            return a + (b - a) * value;
        }

        /// <summary>
        /// 二次ベジェ
        /// </summary>
        /// <param name="start"></param>
        /// <param name="pointA"></param>
        /// <param name="end"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Vector3 QuadraticBezier(ref Vector3 start, ref Vector3 pointA, ref Vector3 end, float value)
        {
            // controlPointWeight, (1-v)^2, multiplies start; startWeight, 2(1-v)v, multiplies
            // pointA; and endWeight, v^2, multiplies end. At v 0.5 they are 0.25, 0.5 and 0.25.
            float invValue = 1 - value;
            float controlPointWeight = invValue * invValue;
            float startWeight = 2 * invValue * value;
            float endWeight = value * value;

            return new Vector3( controlPointWeight * start.x + startWeight * pointA.x + endWeight * end.x,
                                controlPointWeight * start.y + startWeight * pointA.y + endWeight * end.y,
                                controlPointWeight * start.z + startWeight * pointA.z + endWeight * end.z);
        }
    }
}
