// Stand-in for Unity's UnityEngine.RectTransform: a Transform placed by anchors, pivot and size inside its
// parent's rect; the values are kept and the rect and corners worked out from them.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public enum Edge
        {
            Left = 0,
            Right = 1,
            Top = 2,
            Bottom = 3
        }

        Vector2 anchored = Vector2.zero;
        Vector2 size = new Vector2(100f, 100f);
        Vector2 min = new Vector2(0.5f, 0.5f);
        Vector2 max = new Vector2(0.5f, 0.5f);
        Vector2 pivotValue = new Vector2(0.5f, 0.5f);

        public RectTransform()
        {
        }

        Rect ParentRect
        {
            get
            {
                RectTransform p = parent as RectTransform;
                return p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect;
            }
        }

        Vector2 AnchorReference
        {
            get
            {
                Rect pr = ParentRect;
                float ax = min.x + (max.x - min.x) * pivotValue.x;
                float ay = min.y + (max.y - min.y) * pivotValue.y;
                return new Vector2(pr.x + ax * pr.width, pr.y + ay * pr.height);
            }
        }

        internal override Vector3 LocalPos
        {
            get
            {
                Vector2 r = AnchorReference;
                return new Vector3(r.x + anchored.x, r.y + anchored.y, base.LocalPos.z);
            }
            set
            {
                Vector2 r = AnchorReference;
                anchored = new Vector2(value.x - r.x, value.y - r.y);
                base.LocalPos = new Vector3(0f, 0f, value.z);
            }
        }

        internal override void TakeOver(Transform old)
        {
            Vector3 lp = old.localPosition;
            base.TakeOver(old);
            LocalPos = lp;
        }

        internal override void CopyLocal(Transform from)
        {
            base.CopyLocal(from);
            RectTransform r = from as RectTransform;
            if (r != null)
            {
                anchored = r.anchored;
                size = r.size;
                min = r.min;
                max = r.max;
                pivotValue = r.pivotValue;
            }
        }

        public Vector2 anchoredPosition
        {
            get { return anchored; }
            set { anchored = value; }
        }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(anchored.x, anchored.y, base.LocalPos.z); }
            set
            {
                anchored = new Vector2(value.x, value.y);
                base.LocalPos = new Vector3(0f, 0f, value.z);
            }
        }

        public Vector2 sizeDelta
        {
            get { return size; }
            set { size = value; }
        }

        public Vector2 anchorMin
        {
            get { return min; }
            set { min = value; }
        }

        public Vector2 anchorMax
        {
            get { return max; }
            set { max = value; }
        }

        public Vector2 pivot
        {
            get { return pivotValue; }
            set { pivotValue = value; }
        }

        public Vector2 offsetMin
        {
            get { return anchored - Vector2.Scale(size, pivotValue); }
            set
            {
                Vector2 offset = value - offsetMin;
                size -= offset;
                anchored += Vector2.Scale(offset, Vector2.one - pivotValue);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchored + Vector2.Scale(size, Vector2.one - pivotValue); }
            set
            {
                Vector2 offset = value - offsetMax;
                size += offset;
                anchored += Vector2.Scale(offset, pivotValue);
            }
        }

        public Rect rect
        {
            get
            {
                Rect pr = ParentRect;
                float w = pr.width * (max.x - min.x) + size.x;
                float h = pr.height * (max.y - min.y) + size.y;
                return new Rect(-pivotValue.x * w, -pivotValue.y * h, w, h);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float value)
        {
            int i = (int)axis;
            Rect pr = ParentRect;
            float parentSize = i == 0 ? pr.width : pr.height;
            Vector2 s = size;
            s[i] = value - parentSize * (max[i] - min[i]);
            size = s;
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float value)
        {
            int i = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float anchor = end ? 1f : 0f;
            Vector2 a = min;
            a[i] = anchor;
            min = a;
            a = max;
            a[i] = anchor;
            max = a;
            Vector2 s = size;
            s[i] = value;
            size = s;
            Vector2 p = anchored;
            p[i] = end ? -inset - value * (1f - pivotValue[i]) : inset + value * pivotValue[i];
            anchored = p;
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            // A null array or one with fewer than four elements makes this stub throw
            // (NullReferenceException or IndexOutOfRangeException), and GetWorldCorners with it;
            // Unity instead logs an error and returns without filling the array.
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }
    }
}
