using UnityEngine;

namespace CF.CameraBot
{
	/// <summary>
	/// 制御方法の指定.
	/// </summary>
	public enum ControlType
	{
        /// <summary>
        /// FPS 制御
        /// </summary>
		FPS,
        /// <summary>
        /// TPS 制御
        /// </summary>
		TPS,
        /// <summary>
        /// 戦略制御
        /// </summary>
		STR
	}

    /// <summary>
    /// 操作方法の指定.
    /// </summary>
	public enum DeviceType
	{
        /// <summary>
        /// PC のコントロール（マウスやキーボード）
        /// </summary>
		PC,
        /// <summary>
        /// モバイルのコントロール（Gyro や multi-touch 等）
        /// </summary>
		Mobile
	}

    /// <summary>
    /// <see cref="ControlType"/> 用.
    /// </summary>
	public interface IControl
    {
        /// <summary>
        /// トリガーを引く時に呼ばれる.
        /// </summary>
        void Trigger(ControlType type);
    }

    /// <summary>
    /// <see cref="DeviceType"/> 用.
    /// </summary>
	public interface IDevice
	{
        /// <summary>
        /// トリガーを引く時に呼ばれる.
        /// </summary>
		void Trigger(DeviceType type);
	}

}
