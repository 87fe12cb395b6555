// Stand-in for Unity's StaticBatchingUtility: meshes are not drawn, so there is nothing to combine.
namespace UnityEngine
{
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot)
        {
        }
    }
}
