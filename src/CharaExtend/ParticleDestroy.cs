using UnityEngine;

namespace CharaExtend
{
    // コンポーネントの破棄用
    // ※ Time.deltaを使用するので、スローのパーティクルは使えない
    public class ParticleDestroy : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            // コンポーネントを探して、終了時間の前に代入されているシミュレーション時間を取得します。
            ParticleSystem particle = GetComponent<ParticleSystem>();

            // モバイルの場合時間経過したら破棄したい(createInstantiateItemでParticle量産してるとメモリ消費激しい)
            Destroy(gameObject, particle.duration);
        }
    }
}
