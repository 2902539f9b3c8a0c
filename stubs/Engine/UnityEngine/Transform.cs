// Stand-in for the engine (UnityEngine): Transform (parent/child tree, position/rotation/scale) and RectTransform (stored layout values).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;

        /// <summary>
        /// Setting parent on a RectTransform gives no warning here, whereas Unity logs one
        /// suggesting SetParent with worldPositionStays set to false.
        /// </summary>
        public Transform parent { get => p; set => SetParent(value); }
        public Transform root => p == null ? this : p.root;
        public int childCount => kids.Count;
        /// <summary>
        /// An out-of-range index throws the List's ArgumentOutOfRangeException here, whereas Unity
        /// throws a UnityException saying the transform child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => kids[index];
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
        List<Transform> Siblings => p != null ? p.kids : go.template ? new List<Transform> { this } : Engine.roots;

        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, p)) return;
            Vector3 wp = position, wscale = lossyScale;
            Quaternion wr = rotation;
            Siblings.Remove(this);
            p = parent;
            Siblings.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(wscale.x, ps.x), Div(wscale.y, ps.y), Div(wscale.z, ps.z));
            }
            Engine.RefreshTree(go);
        }
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                Transform hit = null;
                foreach (var k in t.kids) if (k.go.name == part) { hit = k; break; }
                if ((t = hit) == null) return null;
            }
            return t;
        }
        public int GetSiblingIndex() => Siblings.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            var s = Siblings;
            s.Remove(this);
            s.Insert(Mathf.Clamp(index, 0, s.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        static float Div(float a, float b) => b == 0f ? 0f : a / b;
        public Vector3 localPosition { get => lp; set => lp = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 lossyScale => p == null ? ls : Vector3.Scale(p.lossyScale, ls);
        public Vector3 position
        {
            get => p == null ? lp : p.TransformPoint(lp);
            set => lp = p == null ? value : p.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => p == null ? lr : p.rotation * lr;
            set => lr = p == null ? value : Quaternion.Inverse(p.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 v) => position + rotation * Vector3.Scale(lossyScale, v);
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            Vector3 s = lossyScale, d = Quaternion.Inverse(rotation) * (v - position);
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) lr = lr * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) lr = lr * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }
        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.Self ? rotation * translation : translation;
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
    }

    // Layout values are stored and read back; the rectangle's size is sizeDelta plus the anchors' share of the parent's size.
    public sealed class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        /// <summary>
        /// Here anchoredPosition is just the x and y of localPosition, whatever the anchors. In
        /// Unity the two differ by the anchors' reference point in the parent's rectangle and match
        /// only when that point is the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                Vector2 d = value - offsetMin;
                sizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
            }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                Vector2 d = value - offsetMax;
                sizeDelta += d;
                anchoredPosition += Vector2.Scale(d, pivot);
            }
        }
        public Rect rect
        {
            get
            {
                Vector2 ps = p is RectTransform r ? r.rect.size : new Vector2(Screen.width, Screen.height);
                Vector2 size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, ps);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            Vector2 amin = anchorMin, amax = anchorMax, sd = sizeDelta, ap = anchoredPosition;
            amin[axis] = amax[axis] = end ? 1f : 0f;
            sd[axis] = size;
            ap[axis] = end ? -inset - size * (1f - pivot[axis]) : inset + size * pivot[axis];
            anchorMin = amin; anchorMax = amax; sizeDelta = sd; anchoredPosition = ap;
        }
    }
}
