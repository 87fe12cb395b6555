// Stand-in for Unity's QualitySettings: keeps the chosen quality level.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int level;

        public static int GetQualityLevel()
        {
            return level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = index;
        }
    }
}
