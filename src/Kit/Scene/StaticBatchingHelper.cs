/*
 * Collects GameObjects with a MeshFilter and a mesh and hands them to Unity's
 * StaticBatchingUtility, with this object as the batch root. ImportAllChildrens fills subMesh from
 * the hierarchy and skips subtrees owned by nested helpers; CombineStaticMesh filters that list
 * again and then combines it. Awake can run both steps, importing first. While a helper is
 * selected in the editor, it draws its listed meshes as gizmos in gizmoColor, slightly offset, so
 * the grouping is visible.
 */
namespace Kit.Scene
{
    using System.Collections.Generic;

    using UnityEngine;

    using Kit.Extend;
    using System.Linq;

    public class StaticBatchingHelper : MonoBehaviour
    {
        public bool combineOnAwake = false;

        /// <summary>
        /// A color close to Color.clear, which includes this all-zero default, is replaced through
        /// gizmoColor.Random() on import or combine.
        /// </summary>
        public Color gizmoColor = new Color();
        public Vector3 gizmoOffset = new Vector3(0f, 0.1f, 0f);

        public bool autoImportChildrens = true;

        public List<GameObject> subMesh = new List<GameObject>();


        public void Awake()
        {
            // Importing first replaces any list set in the editor, so combineOnAwake then works on
            // the current hierarchy.
            if( autoImportChildrens ) ImportAllChildrens();

            if (combineOnAwake && subMesh.Count > 0)
            {
                CombineStaticMesh();
            }
        }


        [ContextMenu("Clear All")]
        public void ClearAll()
        {
            subMesh.Clear();
        }

        public void CombineStaticMesh()
        {
            if (gizmoColor.NealyEqual(Color.clear, 0.1f))
                gizmoColor = gizmoColor.Random();

            // Entries whose MeshFilter is gone or has no mesh are dropped, so the logged count is
            // the number actually combined.
            subMesh.RemoveAll(o=> o.GetComponent<MeshFilter>() == null || o.GetComponent<MeshFilter>().sharedMesh == null);

            StaticBatchingUtility.Combine(subMesh.ToArray(), this.gameObject); 
            Debug.Log(string.Format("StaticBatchingHelper combine {0} mesh in to \"{1}\"", subMesh.Count, name));
        }

        [ContextMenu("Import All children's mesh")]
        public void ImportAllChildrens()
        {
            if (gizmoColor.NealyEqual(Color.clear, 0.1f))
                gizmoColor = gizmoColor.Random();

            //获取下级所有的 SttiacBatching 节点, 通常不会产生嵌套的情况
            var othersBatching = gameObject.transform.GetComponentsInChildren<StaticBatchingHelper>().ToList();
            // GetComponentsInChildren includes this helper itself; if it stayed in the list,
            // IsChildOf would exclude every mesh.
            othersBatching.Remove(this);
            // This overload skips inactive children, so inactive meshes are never imported.
            var targetMeshFilters = gameObject.transform.GetComponentsInChildren<MeshFilter>().ToList();
            targetMeshFilters.RemoveAll(go =>
            {
                if (go.GetComponent<MeshFilter>() == null||go.GetComponent<MeshFilter>().sharedMesh ==null)
                    return true;
                foreach (var sb in othersBatching)
                {
                    // IsChildOf is also true for a transform itself, so a mesh on a nested
                    // helper's own object is left to that helper.
                    if (go.transform.IsChildOf(sb.transform))
                        return true;
                }
                return false;
            });

            // The list is cleared only after the scan and then rebuilt, so importing twice does
            // not duplicate entries.
            ClearAll();
            subMesh.AddRange(targetMeshFilters.Select(f=>f.gameObject ));
            Debug.Log(string.Format("StaticBatchingHelper Importing {0} mesh in to \"{1}\"", subMesh.Count, name));
        }

        void OnDrawGizmosSelected()
        {
            // Nothing is drawn in play mode or when the list is empty.
            if (subMesh.Count == 0 || Application.isPlaying) return;

            var colorSave = Gizmos.color;

            Gizmos.color = gizmoColor;

            foreach (var o in subMesh)
            {
                var child = o.GetComponent<MeshFilter>();

                // A mesh without normals is not drawn and gets a warning instead.
                if (child != null && child.sharedMesh != null && child.sharedMesh.normals != null &&
                    child.sharedMesh.normals.Length > 0)
                {
                    Gizmos.DrawMesh(child.sharedMesh, child.transform.position + gizmoOffset, child.transform.rotation, child.transform.lossyScale);
                }
                else
                {
                    Debug.LogWarning(string.Format("{0}'s mesh have problem", o.name));
                }
            }
            // Restores the shared Gizmos color so that later gizmo drawing is unaffected.
            Gizmos.color = colorSave;
        }
    }
}
