// Stand-in for Unity's UnityEngine.Networking namespace: three game files import it but use nothing from it
// (their downloads go through WWW), and C# cannot import a namespace that holds no type.
namespace UnityEngine.Networking
{
    internal static class NamespaceMarker
    {
    }
}
