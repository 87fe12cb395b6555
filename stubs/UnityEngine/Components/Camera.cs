// Stand-in for Unity's Camera: keeps its settings and maps between world, viewport and screen points with
// a plain pinhole (or orthographic) projection from the camera's transform. Nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;
        public float depth;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled && go.activeInHierarchy)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }

        // Width over height: the pixel rect's unless set, until ResetAspect.
        private float setAspect;

        public float aspect
        {
            get
            {
                if (setAspect > 0f)
                {
                    return setAspect;
                }
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
            set { setAspect = value; }
        }

        public void ResetAspect()
        {
            setAspect = 0f;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 rel = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight;
            if (orthographic)
            {
                halfHeight = orthographicSize;
            }
            else
            {
                float depth = rel.z != 0f ? rel.z : 1e-5f;
                halfHeight = depth * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            }
            float halfWidth = halfHeight * aspect;
            return new Vector3(0.5f + rel.x / (2f * halfWidth), 0.5f + rel.y / (2f * halfHeight), rel.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect p = pixelRect;
            return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
        }

        /// <summary>
        /// Unity starts this ray on the near clip plane. Here it starts at the camera's position,
        /// or for an orthographic camera on the plane through that position, so the hit distances
        /// it gives are measured from there.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Rect p = pixelRect;
            float vx = p.width > 0f ? (position.x - p.x) / p.width - 0.5f : 0f;
            float vy = p.height > 0f ? (position.y - p.y) / p.height - 0.5f : 0f;
            if (orthographic)
            {
                Vector3 offset = new Vector3(vx * 2f * orthographicSize * aspect, vy * 2f * orthographicSize, 0f);
                return new Ray(transform.position + transform.rotation * offset, transform.rotation * Vector3.forward);
            }
            float halfHeight = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 dir = new Vector3(vx * 2f * halfHeight * aspect, vy * 2f * halfHeight, 1f);
            return new Ray(transform.position, transform.rotation * dir.normalized);
        }
    }
}
