// Stand-in for Unity's physics (Rigidbody, Collider, Physics, RaycastHit): values are kept, nothing is
// simulated, and a ray hits nothing.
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
    }

    public struct RaycastHit
    {
        public float distance;
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            return new RaycastHit[0];
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
        {
            return new RaycastHit[0];
        }
    }
}
