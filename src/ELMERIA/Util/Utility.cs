/*
 * Static helpers for scene work: screen-tap ray casts, direction and position blends between two
 * points, look rotations, rotating a local offset, placing a world point on a canvas, and swapping
 * a colour's alpha. ObjectSupporter's timed moves and turns are built on the two Lerp helpers.
 */
using UnityEngine;

namespace ELMERIA.Util
{
	public class Utility
	{
		
		public class In3D
		{
			/// <summary>
			/// 対象に対して、レイを発射し当たり判定を作る
			/// </summary>
			/// <param name="camera">Cam. 使用するカメラ.</param>
			/// <param name="inputPosition">入力座標. </param>
			/// <param name="distance">Distance. レイを発射する距離の長さ</param>
			public static RaycastHit[] CreateTapToObject (Camera camera, Vector3 inputPosition, float distance = 10.0f)
			{
				// RaycastAll returns every collider hit within distance, not only the nearest, and
				// an empty array when nothing is hit.
				var ray = camera.ScreenPointToRay (inputPosition);

				return Physics.RaycastAll (ray, distance);
			}

			/// <summary>
			/// Example: a (0,0,0), b (3,4,0) and distance 2 give (0.6,0.8,0) times 2, that is
			/// (1.2,1.6,0); equal points give a zero vector.
			/// </summary>
			public static Vector3 CreateMoveAtDirectionalVector (Vector3 a, Vector3 b, float distance)
			{

				return CreateDirectionalVector (a, b) * distance;
			}

			/// <summary>
			/// Aの座標をBに向けるための進行方向ベクトルを作成
			/// もし座標いっち場合はゼロベクトルが返却される
			/// </summary>
			/// <returns>The directional vector.</returns>
			/// <param name="a">The start position.</param>
			/// <param name="b">The target position.</param>
			public static  Vector3 CreateDirectionalVector (Vector3 a, Vector3 b)
			{
				return (b - a).normalized;
			}

			/// <summary>
			/// Aの座標からBの座標に分割数tで移動する為の座標ベクトルを作成
			/// </summary>
			/// <returns>The move at positon in lerp.</returns>
			/// <param name="a">The start position.</param>
			/// <param name="b">The target position.</param>
			/// <param name="t">The interpolation ratio.</param>
			public static Vector3 CreateMoveAtPositonInLerp (Vector3 a, Vector3 b, float t)
			{
				// Vector3.Lerp clamps t to 0..1, so ratios outside it stop at a or b.
				return Vector3.Lerp (a, b, t);
			}

			/// <summary>
			/// Aの座標からBの座標に分割数tで回転する為の回転量クオタニオンを作成
			/// 現在値currentRotationを初期値とし、ｂの座標に向くように回転する
			/// </summary>
			/// <returns>The rotation at position in lerp.</returns>
			/// <param name="a">The start position.</param>
			/// <param name="b">The target position.</param>
			/// <param name="t">The interpolation ratio.</param>
			public static Quaternion CreateRotationAtPositionInLerp (Vector3 a, Vector3 b, Quaternion currentRotation, float t)
			{
				// Quaternion.Lerp also clamps t, so t 0 keeps currentRotation and t 1 faces b from
				// a.
				return Quaternion.Lerp (currentRotation, CreateRotationAtPosition (a, b), t);
			}
			/// <summary>
			/// Aの座標からBの座標に回転する回転量Quaternionを作成
			/// 十分に回転可能な回転
			/// </summary>
			/// <returns>The rotation at position.</returns>
			/// <param name="a">The start position.</param>
			/// <param name="b">The target position.</param>
			public static Quaternion CreateRotationAtPosition (Vector3 a, Vector3 b)
			{
				
				return Quaternion.LookRotation (b - a);
			}

			/// <summary>
			/// 座標ベクトルをローカル座標系からワールド座標系に変換する
			/// </summary>
			/// <returns>The local to world.</returns>
			/// <param name="target">Target.</param>
			/// <param name="offset">Offset.</param>
			public static Vector3 ChangeLocalToWorld (Transform target, Vector3 offset)
			{

				// Only rotates the offset; the target's position and scale are not applied.
				return target.transform.rotation * offset;
			}

			public static Vector2 CreateObjectScreenPosition (Camera camera, Vector3 focusWorldPosition, Vector3 offset, RectTransform canvasRectTransform)
			{

				var worldViewportPoint = (Vector2)camera.WorldToViewportPoint (focusWorldPosition + offset);

				// Viewport runs 0..1 from the bottom-left, and scaling by the canvas size then
				// subtracting half moves the origin to the canvas centre. Example: an 800x600
				// canvas and viewport (0.75,0.5) give (200,0).
				Vector2 viewPos = new Vector2 (worldViewportPoint.x * canvasRectTransform.sizeDelta.x - canvasRectTransform.sizeDelta.x * 0.5f, worldViewportPoint.y * canvasRectTransform.sizeDelta.y - canvasRectTransform.sizeDelta.y * 0.5f);
				
				return viewPos;
			}

		}


		//色の移し替え
		public class InAny
		{
			//透明度だけ変更
			public static Color ChangeAlpha (Color baseColor, float alpha)
			{
				// Color is a struct, so the caller's colour is unchanged and the altered copy is
				// returned.
				baseColor.a = alpha;
				return baseColor;
			}
		}
	}
}
