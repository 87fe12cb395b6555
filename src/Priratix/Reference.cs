using System;
using UnityEngine;

namespace Priratix
{
    /// <summary>
    /// 参照型に勝手になるやつ
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class Reference<T>
    {
        /// <summary>
        /// 参照
        /// </summary>
        public T value;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public Reference()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="v">初期値</param>
        public Reference(T v)
        {
            this.value = v;
        }

    }
}
