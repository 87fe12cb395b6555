// Stand-in for Unity's UnityEngine.Assertions namespace, which the game imports without calling.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
