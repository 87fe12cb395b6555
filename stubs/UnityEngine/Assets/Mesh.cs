// Stand-in for Unity's UnityEngine.Mesh: keeps the normals given to it; nothing is drawn.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] meshNormals = new Vector3[0];

        public Vector3[] normals
        {
            get { return (Vector3[])meshNormals.Clone(); }
            set { meshNormals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }
    }
}
