namespace MelnoZa
{
    /// <summary>
    /// 属性強弱タイプ.
    /// </summary>
    public enum WeakType
    {
        /// <summary>
        /// 弱い.
        /// </summary>
        Weak,
        /// <summary>
        /// 通常.
        /// </summary>
        Normal,
        /// <summary>
        /// 強い.
        /// </summary>
        Strong,
    }
}
