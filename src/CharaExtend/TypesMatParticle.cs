using UnityEngine;

namespace CharaExtend
{
    public class TypesMatParticle : MonoBehaviour
    {
        public GameObject Child;

        [HideInInspector]
        public Shader shader;
        // Use this for initialization
        void Start()
        {
            SetMatrial();
        }

        // 今回つくるためのマテリアル
        private void SetMatrial()
        {

            // テクスチャーの取得
            Texture2D texture = GetComponent<SpriteRenderer>().sprite.texture;

            // マテリアルの新規生成
            Material material = new Material(Shader.Find("Particles/Additive"));

            // テクスチャーの設定
            material.SetTexture("_MainTex", texture);

            // メッシュマテリアルに設定
            Child.GetComponent<ParticleSystem>().GetComponent<Renderer>().material = material;

            // 色の変更は設定しない場合は、白一色なのでそのままが良い
        }
    }
}
