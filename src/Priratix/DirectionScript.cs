using System.Collections.Generic;
using UnityEngine;

namespace Priratix
{
    /// <summary>
    /// 演出する最小のスクリプト
    /// </summary>
    public class DirectionScript : MonoBehaviour
    {
        /// <summary>
        /// 基本
        /// </summary>
        public class BaseScript
        {
            /// <summary>
            /// 開始時間
            /// </summary>
            public float startTime;
            /// <summary>
            /// 終了時間
            /// </summary>
            public float endTime;
            /// <summary>
            /// 演出に使うタイマー
            /// </summary>
            public DeltaTimer timer = new DeltaTimer();
        }

        /// <summary>
        /// パーティクルスクリプトの情報
        /// </summary>
        public class Particles : BaseScript
        {
            /// <summary>
            /// パーティクル
            /// </summary>
            public ParticleSystem particle;
        }

        /// <summary>
        /// テーブルの情報
        /// </summary>
        public class EnableObject : BaseScript
        {
            /// <summary>
            /// オブジェクト
            /// </summary>
            public Transform objects;
        }

        /// <summary>
        /// パーティクルスクリプトリスト
        /// </summary>
        public List<Particles> particleList = new List<Particles>();
        /// <summary>
        /// オブジェクトリスト
        /// </summary>
        public List<EnableObject> enableObjectList = new List<EnableObject>();
    }

}
