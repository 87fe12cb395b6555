/*
 * At Start, finds the scene object named SceneAmbientColor, boosts its colour's saturation by 1.5
 * and its value by 1.2 in HSV, and averages that colour into every material on this object's mesh
 * renderers and those of its children.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Gp.Renderer
{
	/// <summary>
	/// ゲーム開始時に「SceneAmbientColor」の色のAmbientLightをキャラクターに適用する
	/// </summary>
	public class AmbientLightSetter : MonoBehaviour {
		void Start () 
		{
			UpdateColor();
		}

		void UpdateColor()
		{
			var col_obj = GameObject.Find("SceneAmbientColor");
			var renderer_list = new List<UnityEngine.Renderer>(GetComponents<SkinnedMeshRenderer>());
			renderer_list.AddRange(GetComponentsInChildren<SkinnedMeshRenderer>());
			renderer_list.AddRange(GetComponentsInChildren<MeshRenderer>());
			var color = col_obj.GetComponent<SceneAmbientColor>().ambientColor;

			// HSVでうまい具合に色けを調整
			float h;
			float s;
			float v;
			Color.RGBToHSV(color, out h, out s, out v);
			s *= 1.5f;
			v *= 1.2f;
			color = Color.HSVToRGB(h,s,v);

			// 全てのrendererに適用する
			foreach(var renderer in new HashSet<UnityEngine.Renderer>(renderer_list))
			{
				// GetComponentsInChildren includes this object, so the HashSet removes renderers
				// listed twice and each renderer is tinted once. renderer.materials gives that
				// renderer its own material instances, so shared material assets are left
				// unchanged.
				var mats = renderer.materials;
				foreach(var mat in mats)
				{
					// Example: a white material averaged with pure red becomes (1, 0.5, 0.5).
					mat.color = (mat.color + color)/2.0f;
				}
			}
		}
	}
}
