/*
 * At start, builds a new additive particle material from the texture of this object's sprite and
 * gives it to the ParticleSystem renderer on Child, so the particles draw the same image.
 */
using UnityEngine;

namespace Rebirth {
    public class TypesMatParticle : MonoBehaviour {
        public GameObject Child;
        [HideInInspector]
        public Shader shader;

        // Use this for initialization
        void Start() {
            SetMatrial();
        }

        /// <summary>
        /// テクスチャーを変えてマテリアル再生成
        /// </summary>
        void SetMatrial() {
            Texture2D tex = this.GetComponent<SpriteRenderer>().sprite.texture;
            Material mat = new Material(Shader.Find("Particles/Additive"));
            mat.SetTexture("_MainTex", tex);
            Child.GetComponent<ParticleSystem>().GetComponent<Renderer>().material = mat;
        }
    }
}
