/*
 * Holds the colour that AmbientLightSetter finds by this object's name and blends into the
 * materials of characters.
 */
using UnityEngine;

namespace Gp.Renderer
{
	/// <summary>
	/// シーン内に置いておき、同様のシェーダーを持ったキャラクターに
	/// 自分のAmbientColorを適用する
	/// </summary>
	[ExecuteInEditMode]
	public class SceneAmbientColor : MonoBehaviour {
		public Color ambientColor;
	}
}
