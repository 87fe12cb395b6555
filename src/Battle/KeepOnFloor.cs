/*
 * Holds a rigidbody at floor height plus floorOffset on every physics step, changing only y
 * through MovePosition. The floor height comes from the nearest hit of a downward ray on
 * floorLayerMask. If nothing is hit, _floorY keeps its previous value, which starts at 0 or at the
 * inspector value.
 */
using UnityEngine;

namespace Battle { 
public class KeepOnFloor : MonoBehaviour
{
    public float floorOffset = 0f;
    public float _floorY = 0f;
    public LayerMask floorLayerMask;

    private Rigidbody rbody;
    private Ray _floorRay = new Ray(Vector3.zero, new Vector3(0, -1, 0));

    void OnEnable()
    {
        rbody = GetComponent<Rigidbody>();
    }

    void Start() 
    {
        _placeOnFloor(false);
    }

    void FixedUpdate() 
    {
        _placeOnFloor(false);
    }

    void _computeFloorHeight()
    {
        Vector3 origin = rbody.position;
        // The ray starts 50 units above the body and reaches 100 units, so it finds floors up to
        // 50 above or below the current height.
        origin.y += 50f;

        _floorRay.origin = origin;
        float mindist = float.PositiveInfinity;

        RaycastHit[] hits = Physics.RaycastAll (_floorRay, 100f, floorLayerMask);
        // RaycastAll gives hits in no set order, so the loop keeps the smallest distance, which is
        // the highest surface under the origin.
        for (int i = 0; i < hits.Length; ++i) {
            if (hits [i].distance < mindist) {
                mindist = hits [i].distance;
                _floorY = hits [i].point.y;
                Debug.DrawLine (_floorRay.origin, hits [i].point, Color.red);
            }
        }
    }

    void _placeOnFloor(bool smooth)
    {
        _computeFloorHeight();
        Vector3 newpos = rbody.position;
        if (smooth)
        {   
            // With a 0.02 fixed step this closes 2% of the gap per step; the shown callers always
            // pass false and snap instead.
            newpos.y = Mathf.Lerp(newpos.y, _floorY + floorOffset, 1f * Time.fixedDeltaTime);
        }
        else
        {
            newpos.y = _floorY + floorOffset;
        }
        rbody.MovePosition(newpos);
    }
}
}
