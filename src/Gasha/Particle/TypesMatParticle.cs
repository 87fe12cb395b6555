/*
 * Copies the sprite texture from this object's UI Image onto a new additive particle material for
 * the Child particle system. It then stretches Child so the particle quad matches the texture's
 * aspect ratio. Start runs this once, and it can be called again after the sprite changes.
 */
using UnityEngine;

namespace Gasha.Particle
{
    public class TypesMatParticle : MonoBehaviour
    {
        public GameObject Child;
        [HideInInspector]
        public Shader shader;

        // Use this for initialization
        void Start()
        {
            this.SetMatrial();
        }

        /// <summary>
        /// スキル画像からマテリアルにセットする
        /// </summary>
        public void SetMatrial()
        {
            var tex = this.GetComponent<UnityEngine.UI.Image>().sprite.texture;
            var mat = new Material(Shader.Find("Mobile/Particles/Additive"));

            mat.SetTexture("_MainTex", tex);
            Child.GetComponent<ParticleSystem>().GetComponent<Renderer>().material = mat;

            float scaleX = 0.0f;
            float scaleZ = 0.0f;
            // NpotTextureResize sets the axis of the longer side to long over short and the other
            // axis to 1. A 256 by 128 texture gives Child a scale of (2, 1, 1), and 128 by 256
            // gives (1, 1, 2).
            this.NpotTextureResize(ref scaleX, ref scaleZ, tex);
            Child.transform.localScale = new Vector3(scaleX, 1.0f, scaleZ);
        }

        /// <summary>
        /// リサイズの整理
        /// </summary>
        /// <param name="scaleX"></param>
        /// <param name="scaleZ"></param>
        /// <param name="texture"></param>
        private void NpotTextureResize(ref float scaleX, ref float scaleZ, Texture texture)
        {
            float height = texture.height;
            float width = texture.width;

            if (width < height)
            {
                scaleZ = height / width;
                scaleX = 1.0f;
            }
            else
            {
                scaleX = width / height;
                scaleZ = 1.0f;
            }
        }
    }
}
