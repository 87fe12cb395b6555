// Color helpers for the kit's gizmos: a channel-by-channel near-equality test, and a random opaque
// colour to give a helper that was left with a clear one.
using UnityEngine;

namespace Kit.Extend
{
    public static class ColorExtend
    {
        public static bool NealyEqual(this Color self, Color other, float threshold)
        {
            return Mathf.Abs(self.r - other.r) <= threshold
                && Mathf.Abs(self.g - other.g) <= threshold
                && Mathf.Abs(self.b - other.b) <= threshold
                && Mathf.Abs(self.a - other.a) <= threshold;
        }

        public static Color Random(this Color self)
        {
            return new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1f);
        }
    }
}
