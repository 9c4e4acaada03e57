// Stand-in for UnityEngine.RectTransform (Unity engine): a Transform with anchors, pivot and size; anchoredPosition is kept in localPosition.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public enum Edge { Left, Right, Top, Bottom }

        Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        Vector2 pivotValue = new Vector2(0.5f, 0.5f);
        Vector2 sizeDeltaValue = new Vector2(100f, 100f);

        protected internal RectTransform() { }

        internal override void CopyLocal(Transform src)
        {
            base.CopyLocal(src);
            var r = src as RectTransform;
            if (r == null) return;
            anchorMinValue = r.anchorMinValue; anchorMaxValue = r.anchorMaxValue;
            pivotValue = r.pivotValue; sizeDeltaValue = r.sizeDeltaValue;
        }

        public Vector2 anchorMin { get { return anchorMinValue; } set { var p = anchoredPosition; anchorMinValue = value; anchoredPosition = p; } }
        public Vector2 anchorMax { get { return anchorMaxValue; } set { var p = anchoredPosition; anchorMaxValue = value; anchoredPosition = p; } }
        public Vector2 pivot { get { return pivotValue; } set { var p = anchoredPosition; pivotValue = value; anchoredPosition = p; } }
        public Vector2 sizeDelta { get { return sizeDeltaValue; } set { var p = anchoredPosition; sizeDeltaValue = value; anchoredPosition = p; } }

        Rect ParentRect
        {
            get
            {
                var p = parent as RectTransform;
                return p == null ? new Rect(0, 0, 0, 0) : p.rect;
            }
        }
        // Point in the parent's space that anchoredPosition is measured from.
        Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                var a = new Vector2(Mathf.LerpUnclamped(anchorMinValue.x, anchorMaxValue.x, pivotValue.x),
                                    Mathf.LerpUnclamped(anchorMinValue.y, anchorMaxValue.y, pivotValue.y));
                return pr.min + Vector2.Scale(a, pr.size);
            }
        }

        public Vector2 anchoredPosition
        {
            get { var lp = localPosition; return new Vector2(lp.x, lp.y) - AnchorReference; }
            set { var r = AnchorReference; var lp = localPosition; localPosition = new Vector3(value.x + r.x, value.y + r.y, lp.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { anchoredPosition = new Vector2(value.x, value.y); var lp = localPosition; localPosition = new Vector3(lp.x, lp.y, value.z); }
        }

        public Rect rect
        {
            get
            {
                var ps = ParentRect.size;
                float w = sizeDeltaValue.x + (anchorMaxValue.x - anchorMinValue.x) * ps.x;
                float h = sizeDeltaValue.y + (anchorMaxValue.y - anchorMinValue.y) * ps.y;
                return new Rect(-pivotValue.x * w, -pivotValue.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(sizeDeltaValue, pivotValue); }
            set
            {
                var d = value - offsetMin;
                sizeDelta = sizeDeltaValue - d;
                anchoredPosition = anchoredPosition + Vector2.Scale(d, Vector2.one - pivotValue);
            }
        }
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(sizeDeltaValue, Vector2.one - pivotValue); }
            set
            {
                var d = value - offsetMax;
                sizeDelta = sizeDeltaValue + d;
                anchoredPosition = anchoredPosition + Vector2.Scale(d, pivotValue);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var ps = ParentRect.size;
            var s = sizeDeltaValue;
            int i = (int)axis;
            s[i] = size - (anchorMaxValue[i] - anchorMinValue[i]) * ps[i];
            sizeDelta = s;
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            // A null array, or one with fewer than four elements, throws here, while Unity logs an
            // error and returns.
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0));
        }
    }
}
