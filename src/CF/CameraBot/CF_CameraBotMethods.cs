/*
 * Defines the option enums for a camera controller: how it rotates and moves toward a target (a
 * snap or one of three interpolations), which up vector it follows, which Unity update step drives
 * it, and how its angle is updated. The enums hold no logic of their own. RotationMethod and
 * MoveMethod have the same four members, but they are separate types, so a value of one can't be
 * assigned to the other without a cast.
 */
using UnityEngine;

namespace CF.CameraBot
{
	/// <summary>
	/// FPS制御の回転方法.
	/// </summary>
	public enum RotationMethod
	{
        /// <summary>
        /// 目標位置にスナップ
        /// </summary>
		Snap,
        /// <summary>
        /// 目標位置に向かって補間
        /// </summary>
		Lerp,
        /// <summary>
        /// 目標とする <see cref="Quaternion(float, float, float, float)"/> に向かって補間
        /// </summary>
		QuaternionLerp,
        /// <summary>
        /// 前方向ベクトル <see cref="Vector3"/> に向かって補間
        /// </summary>
		OrbitLerp
	}

    /// <summary>
    /// 移動の方法.
    /// TPS/戦略制御に適応.
    /// </summary>
	public enum MoveMethod
	{
        /// <summary>
        /// 目標位置にスナップ
        /// </summary>
		Snap,
        /// <summary>
        ///目標位置に向かって補間
        /// </summary>
		Lerp,
        /// <summary>
        /// 目標とする <see cref="Quaternion(float, float, float, float)"/> に向かって補間
        /// </summary>
		QuaternionLerp,
        /// <summary>
        /// 前方向ベクトル <see cref="Vector3"/> に向かって補間
        /// </summary>
		OrbitLerp
	}

    /// <summary>
    /// 上方向の参照方法.
    /// </summary>
	public enum UpwardReferenceMethod
	{
        /// <summary>
        /// 上方向ベクトルを <see cref="Vector3.up"/> とする.
        /// </summary>
		World,
        /// <summary>
        /// 上方向ベクトルを自オブジェクトの上方向ベクトルする.
        /// </summary>
		Local,
		/// <summary>
		/// Custom is the only choice with no documented up vector; World uses Vector3.up and Local
		/// uses the object's own up.
		/// </summary>
		Custom
	}

    /// <summary>
    /// 更新の更新頻度.
    /// 対象は CameraControl の座標と回転.
    /// </summary>
	public enum UpdateFrequency
	{
        /// <summary>
        /// 低更新頻度. FixedUpdate を使う.
        /// 物理更新を使う機能の場合、この頻度に設定するである.
        /// </summary>
		Low,
        /// <summary>
        /// 中更新頻度. LateUpdate を使う.
        /// 現在のフレームにオブジェクト位置、回転は変更した後.
        /// </summary>
		Medium,
        /// <summary>
        /// 高更新頻度. Update を使う.
        /// 指定のフレームで自分の位置、回転を更新する場合、使われる.
        /// </summary>
		High
	}

	/// <summary>
	/// 回転の更新方法.
	/// </summary>
	public enum UpdateAngleMethod
	{
        /// <summary>
        /// 状態を有効にする時にそのとき位置で更新する.
        /// 追従オブジェクトの回転を上書きするため、使用する時は注意する.
        /// </summary>
		ResetWhenActive,
        /// <summary>
        /// 追従オブジェクトの回転に応じて、加算する.
        /// 機能が有効の時、更新する.
        /// </summary>
		UpdateWhenActive,
        /// <summary>
        /// 独立を更新する.
        /// </summary>
		UpdateAlway
	}
}
