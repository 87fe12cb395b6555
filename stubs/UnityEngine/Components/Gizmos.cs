// Stand-in for Unity's Gizmos (editor scene-view drawing): keeps the colour; nothing is drawn.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale)
        {
        }
    }
}
