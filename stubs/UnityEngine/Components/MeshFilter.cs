// Stand-in for Unity's MeshFilter: keeps the mesh it was given.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }
}
