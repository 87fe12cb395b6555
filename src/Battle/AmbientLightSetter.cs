/*
 * On start, tints the materials of the mesh and skinned-mesh renderers on this object and its
 * children halfway toward a boosted copy of the ambient color held by the scene's
 * SceneAmbientColor object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Battle
{
    public class AmbientLightSetter : MonoBehaviour 
    {

	    // Use this for initialization
	    void Start ()
        {
            UpdateColor();
        }

        void UpdateColor()
        {
            //try to find scene's ambient color
            GameObject scene = GameObject.Find("SceneAmbientColor");
            
            // find all renderers
            List<Renderer> allRenderers = new List<Renderer>(GetComponents<SkinnedMeshRenderer>());
            // The child search also returns this object's own skinned renderers, which were
            // already added just above, so they are filtered out here.
            allRenderers.AddRange(GetComponentsInChildren<SkinnedMeshRenderer>().Where(r => r.gameObject != gameObject));
            allRenderers.AddRange(GetComponentsInChildren<MeshRenderer>());

            // update all of them
            Color ambientColor = scene.GetComponent<Gp.Renderer.SceneAmbientColor>().ambientColor;
            float h, s, v;
            Color.RGBToHSV(ambientColor, out h, out s, out v);
            // Saturation rises by half and value by a fifth, so s 0.4 and v 0.5 become 0.6 and
            // 0.6.
            s *= 1.5f;
            v *= 1.2f;
            ambientColor = Color.HSVToRGB(h, s, v);
            foreach (Renderer r in allRenderers)
            {
                //avg between material color and scene ambient color
                Material[] matArr = r.materials;
                foreach(Material mat in matArr)
                    mat.color = (mat.color + ambientColor)/2f;
            }
        }
    }
}
