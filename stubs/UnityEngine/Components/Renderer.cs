// Stand-in for Unity's Renderer and its kinds (MeshRenderer, SkinnedMeshRenderer, SpriteRenderer): keeps
// the materials, sprite and colour that the code sets and reads back; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] kept = new Material[0];

        public bool enabled = true;

        public Material[] sharedMaterials
        {
            get { return kept; }
            set { kept = value ?? new Material[0]; }
        }

        public Material sharedMaterial
        {
            get { return kept.Length > 0 ? kept[0] : null; }
            set { SetFirst(value); }
        }

        // Unity hands out the renderer's own copies; here they are the kept materials themselves.
        public Material[] materials
        {
            get { return kept; }
            set { kept = value ?? new Material[0]; }
        }

        // A renderer without a material gets a blank one, as a renderer in Unity always has one to hand out.
        public Material material
        {
            get
            {
                if (kept.Length == 0 || kept[0] == null)
                {
                    SetFirst(new Material(Shader.Find("Standard")));
                }
                return kept[0];
            }
            set { SetFirst(value); }
        }

        private void SetFirst(Material m)
        {
            if (kept.Length == 0)
            {
                kept = new Material[1];
            }
            kept[0] = m;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
