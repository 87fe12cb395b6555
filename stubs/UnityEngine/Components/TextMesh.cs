// Stand-in for Unity's TextMesh (3D text): keeps its text; nothing is drawn.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text;
    }
}
