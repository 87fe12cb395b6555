/*
 * Pools DamageObject popups that count up to a number. Each CallDamage drops destroyed entries and
 * reuses the first entry whose IsUse is false. If every entry is busy, it instantiates
 * InstancePrefab and adds the new object to the pool, so the pool grows only then. Each popup is
 * parented under t when given, or else under this transform. It is then placed at an anchored
 * point or linked to a target through a camera and baseCanvas, and given its value, color and
 * scale.
 */
using UnityEngine;
using System.Collections.Generic;
using ELMERIA.Util;

namespace DamageEffect
{
	public class DamageNumberManager : MonoBehaviour
	{
		public GameObject InstancePrefab;

		public RectTransform baseCanvas;

		public Color weakColor;
		public Color normalColor;
		public Color strongColor;
        public Color recovergColor;

		List<DamageObject> damageList = new List<DamageObject>();

		/// <summary>
		/// Negative values are shown as recovery: -25 is drawn as 25 in recovergColor. Zero and
		/// above use weakType: Normal and Weak get their own colors, and every other type gets
		/// strongColor.
		/// </summary>
		public void CallDamage(int value, Vector2 point, MelnoZa.WeakType weakType, float scale = 1f, Transform t = null)
        {
            if (value >= 0)
            {
                Color color = (weakType == MelnoZa.WeakType.Normal) ? normalColor : (weakType == MelnoZa.WeakType.Weak) ? weakColor : strongColor;
                CallDamage(value, point, color, scale, t);
                return;
            }
            
            CallDamage(Mathf.Abs(value), point, recovergColor, scale, t);
        }

		public void CallDamage(int value, Vector2 point, Color color, float scale = 1f, Transform t = null)
		{

			// Destroyed Unity objects compare equal to null, so this removes pooled popups
			// destroyed elsewhere before the loop touches them.
			damageList.RemoveAll(o => o == null);
			foreach(DamageObject obj in damageList)
			{
				if (!obj.IsUse)
				{
					obj.gameObject.SetActive(true);

					if (t == null)
					{
						obj.transform.SetParent(this.transform, false);
					}
					else
					{
						obj.transform.SetParent(t, false);
					}

					obj.SetPoint(point);
					// InstanceCount moves the popup out of Idle, making IsUse true, so later calls
					// in the same frame skip this entry.
					obj.InstanceCount(value);
					obj.ColorChange(color);
					obj.gameObject.transform.localScale = new Vector3(scale, scale, 1.0f);
					return;
				}
			}

			var rObj = GameObject.Instantiate(this.InstancePrefab) as GameObject;
			rObj.gameObject.SetActive(true);
			var dObj = rObj.GetComponent<DamageObject>();

			if (t == null)
			{
				rObj.transform.SetParent(this.transform, false);
			}
			else
			{
				rObj.transform.SetParent(t, false);
			}

			dObj.SetPoint(point);
			dObj.InstanceCount(value);
			dObj.ColorChange(color);
			dObj.gameObject.transform.localScale = new Vector3(scale, scale, 1.0f);
			// New objects join the pool only after setup; they are reused once their animation
			// returns them to Idle.
			damageList.Add(dObj);
		}

        /// <summary>
        /// Same reuse-or-create flow as the point overload, except that SetTargetTransform stores
        /// camera, target and baseCanvas and then runs one Update step.
        /// </summary>
        public void CallDamage(int value, Camera camera, Transform target, Color color, float scale = 1f, Transform t = null)
        {
            damageList.RemoveAll(o => o == null);
            foreach (DamageObject obj in damageList)
            {
                if (!obj.IsUse)
                {
                    obj.gameObject.SetActive(true);

                    if (t == null)
                    {
                        obj.transform.SetParent(this.transform, false);
                    }
                    else
                    {
                        obj.transform.SetParent(t, false);
                    }

                    obj.SetTargetTransform(camera,target,baseCanvas);
                    obj.InstanceCount(value);
                    obj.ColorChange(color);
                    obj.gameObject.transform.localScale = new Vector3(scale, scale, 1.0f);

                    return;
                }
            }
			
			var rObj = GameObject.Instantiate(this.InstancePrefab) as GameObject;
			rObj.gameObject.SetActive(true);
			var dObj = rObj.GetComponent<DamageObject>();

			if (t == null)
			{
				rObj.transform.SetParent(this.transform, false);
			}
			else
			{
				rObj.transform.SetParent(t, false);
			}

            dObj.SetTargetTransform(camera, target, baseCanvas);
            dObj.InstanceCount(value);
            dObj.ColorChange(color);
            dObj.gameObject.transform.localScale = new Vector3(scale, scale, 1.0f);
            damageList.Add(dObj);
        }
	}
}
