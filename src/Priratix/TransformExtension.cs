/*
 * Each method copies the Transform's local vector, changes one part and writes the whole vector
 * back. Vector3 is a struct and the property returns a copy, so changing one axis on the property
 * itself does not compile. For example, SetLocalPositionY(2) on (1, 5, 3) gives (1, 2, 3).
 */
using UnityEngine;

namespace Priratix
{
    /// <summary>
    /// Transform の一軸だけを書き換える拡張: sets one axis of a local position, rotation or the whole
    /// local scale, keeping the others.
    /// </summary>
    public static class TransformExtension
    {
        public static void SetLocalPositionX(this Transform transform, float x)
        {
            Vector3 p = transform.localPosition;
            p.x = x;
            transform.localPosition = p;
        }

        public static void SetLocalPositionY(this Transform transform, float y)
        {
            Vector3 p = transform.localPosition;
            p.y = y;
            transform.localPosition = p;
        }

        public static void SetLocalPositionZ(this Transform transform, float z)
        {
            Vector3 p = transform.localPosition;
            p.z = z;
            transform.localPosition = p;
        }

        public static void SetLocalEulerAnglesY(this Transform transform, float y)
        {
            // Unity reads localEulerAngles back from the stored rotation, so the kept x and z can
            // come back in a different but equal form, such as 0 to 360 in place of a negative
            // angle.
            Vector3 e = transform.localEulerAngles;
            e.y = y;
            transform.localEulerAngles = e;
        }

        public static void SetAllScale(this Transform transform, float scale)
        {
            transform.localScale = new Vector3(scale, scale, scale);
        }
    }
}
