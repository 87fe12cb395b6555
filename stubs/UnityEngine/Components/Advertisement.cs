// Stand-in for Unity's UnityEngine.Advertisements (Unity Ads): the game only imports the namespace; no
// advert is ever ready, so none is shown.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady()
        {
            return false;
        }
    }
}
