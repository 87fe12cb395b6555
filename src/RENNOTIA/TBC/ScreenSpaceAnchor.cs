/*
 * Each frame, in edit mode as well, projects two points around this object into GUI screen
 * coordinates. The top-left corner is raised by screenPosTopOffset and shifted left by
 * screenPosWidth. The bottom-right corner is moved by screenPosBottomOffset and shifted right.
 * With debug on, OnGUI draws a half-transparent texture over the rectangle between the two
 * corners.
 */
using UnityEngine;

namespace RENNOTIA.TBC {
	/// <summary>
	/// オブジェクトの設置位置からスクリーン座標を求める。
	/// </summary>
	[ExecuteInEditMode]
	public class ScreenSpaceAnchor : MonoBehaviour {

		/// <summary>
		/// Debugオブジェクト位置を描画するか否か。
		/// </summary>
		public bool debug;

		/// <summary>
		/// 上にずらす距離。
		/// </summary>
		[Range(1f, 3.0f)]
		public float screenPosTopOffset;

		/// <summary>
		/// 下にずらす距離。
		/// </summary>
		[Range(-1f, 1f)]
		public float screenPosBottomOffset;

		/// <summary>
		/// スクリーン上の幅。
		/// </summary>
		[Range(0.1f, 2f)]
		public float screenPosWidth = 0.5f;

		/// <summary>
		/// ワールドから、スクリーン上の変換予定座標。上：
		/// </summary>
		public Vector3 screenPosTop;

		/// <summary>
		/// ワールドから、スクリーン上の変換予定座標。下：
		/// </summary>
		public Vector3 screenPosBottom;

		/// <summary>
		/// Debug用テクスチャー。
		/// </summary>
		public Texture2D texWhite;

		//
		// MonoBehaviour メソッド。
		//

		void Update()
		{
			// Camera.main looks up the camera tagged MainCamera; without one it returns null and
			// the projection below cannot run.
			Camera camera = Camera.main;

			Vector3 posRelTop = transform.position + (transform.up * screenPosTopOffset) - (transform.right * screenPosWidth);
			screenPosTop = camera.WorldToScreenPoint( posRelTop );
			// Screen points start at the bottom-left but GUI coordinates start at the top-left, so
			// y is flipped: at a height of 1080, 800 becomes 280.
			screenPosTop.y = Screen.height - screenPosTop.y;

			Vector3 posRelBottom = transform.position + (transform.up * screenPosBottomOffset) + (transform.right * screenPosWidth);
			screenPosBottom = camera.WorldToScreenPoint( posRelBottom );
			screenPosBottom.y = Screen.height - screenPosBottom.y;
		}

		void OnGUI()
		{
			if ( !debug ) return;

			// Width and height are corner differences, positive while the top corner projects left
			// of and above the bottom one.
			Rect rect = new Rect( screenPosTop.x, screenPosTop.y, screenPosBottom.x - screenPosTop.x, screenPosBottom.y - screenPosTop.y );
			GUI.color = new Color(1,1,1,0.5f);
			GUI.DrawTexture( rect, texWhite, ScaleMode.StretchToFill, true );
			// Resetting the tint keeps later GUI drawing from being half transparent.
			GUI.color = Color.white;
		}
	}

}
