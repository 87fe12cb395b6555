using UnityEngine;

namespace Rebirth
{
    /// <summary>
    /// パーティクルを使い終わったら削除させるクラス
    /// </summary>
    public class ParticleDestroy : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            // パーティクルシステムの取得
            ParticleSystem particle = GetComponent<ParticleSystem>();
            // 自身の削除
            Destroy(gameObject, particle.duration);
        }
    }
}
