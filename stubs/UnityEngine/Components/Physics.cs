// Stand-in for Unity's physics (Rigidbody, Collider, BoxCollider, Physics, RaycastHit): values are kept and nothing is
// simulated; a ray hits the box colliders of active objects in its way (each box in its object's space), nearest first, and the mouse (a touch) sends OnMouseDown, OnMouseUp and OnMouseUpAsButton to the object of the first collider
// under it, looking through the enabled cameras from the highest depth down, as Unity does before each frame's Update.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        // Nothing moves the body but the code, so its position is its transform's.
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void AddRelativeTorque(Vector3 torque)
        {
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        // The world-aligned box around the collider; a plain collider is a point.
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        // Where the ray enters the collider; a plain collider is never hit.
        internal virtual bool Entered(Ray ray, out float distance)
        {
            distance = 0f;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
                    min = Vector3.Min(min, corner);
                    max = Vector3.Max(max, corner);
                }
                Bounds b = new Bounds();
                b.center = (min + max) * 0.5f;
                b.size = max - min;
                return b;
            }
        }

        // The ray taken into the box's own space, where the box is aligned; the ray's parameter is the same there.
        internal override bool Entered(Ray ray, out float distance)
        {
            Vector3 origin = transform.InverseTransformPoint(ray.origin);
            Vector3 step = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
            return Physics.Enters(origin, step, new Bounds(center, size), out distance);
        }
    }

    public struct RaycastHit
    {
        public float distance;
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return RaycastAll(ray, maxDistance, DefaultRaycastLayers);
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                float distance;
                if (collider.enabled && collider.gameObject.activeInHierarchy && (layerMask & (1 << collider.gameObject.layer)) != 0
                    && collider.Entered(ray, out distance) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { distance = distance, point = ray.origin + ray.direction * distance, collider = collider });
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        // Where the line origin + t * step enters the box (slab test); one starting inside a box does not hit it, as in Unity.
        internal static bool Enters(Vector3 origin, Vector3 step, Bounds box, out float distance)
        {
            float near = 0f, far = float.MaxValue;
            distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = origin[axis], d = step[axis], min = box.min[axis], max = box.max[axis];
                if (Mathf.Abs(d) < 1e-6f)
                {
                    if (o < min || o > max)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min - o) / d, t2 = (max - o) / d;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
                if (near > far)
                {
                    return false;
                }
            }
            distance = near;
            return near > 0f;
        }

        private static GameObject mouseDownOn;

        // Unity's SendMouseEvents, on a frame whose mouse button went down or up.
        internal static void SendMouseEvents(bool down, bool up, Vector3 position)
        {
            if (down)
            {
                mouseDownOn = UnderMouse(position);
                if (mouseDownOn != null)
                {
                    mouseDownOn.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
                }
            }
            if (up && mouseDownOn != null)
            {
                GameObject released = mouseDownOn;
                mouseDownOn = null;
                released.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                if (released != null && UnderMouse(position) == released)
                {
                    released.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        // The object of the nearest collider under the mouse, seen by the cameras from the highest depth down.
        internal static GameObject UnderMouse(Vector3 position)
        {
            foreach (Camera camera in Object.FindObjectsOfType<Camera>().Where(c => c.enabled && c.gameObject.activeInHierarchy).OrderByDescending(c => c.depth))
            {
                RaycastHit[] hits = RaycastAll(camera.ScreenPointToRay(position), camera.farClipPlane);
                if (hits.Length > 0)
                {
                    return hits[0].collider.gameObject;
                }
            }
            return null;
        }
    }
}
