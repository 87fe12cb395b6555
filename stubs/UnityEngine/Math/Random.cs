// Stand-in for Unity's UnityEngine.Random: a seedable random source with Unity's range rules
// (Range of ints excludes the maximum; Range of floats and value include both ends).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random source = new System.Random();

        public static void InitState(int seed)
        {
            source = new System.Random(seed);
        }

        // 0..1, both ends included.
        public static float value
        {
            get { return (float)(source.Next() / (double)int.MaxValue); }
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive > minInclusive)
            {
                return minInclusive + (int)(source.NextDouble() * ((long)maxExclusive - minInclusive));
            }
            if (maxExclusive < minInclusive)
            {
                // Unity then returns a value above the smaller bound, up to the larger one.
                return minInclusive - (int)(source.NextDouble() * ((long)minInclusive - maxExclusive));
            }
            return minInclusive;
        }
    }
}
