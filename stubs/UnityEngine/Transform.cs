// Stand-in for UnityEngine.Transform (Unity engine): a real parent/child hierarchy with local values and derived world values.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        protected internal Transform() { }

        internal void CopyFrom(Transform old)
        {
            CopyLocal(old);
            parentRef = old.parentRef;
            if (parentRef != null) parentRef.children[parentRef.children.IndexOf(old)] = this;
            foreach (var c in old.children) { c.parentRef = this; children.Add(c); }
            old.children.Clear();
            old.parentRef = null;
        }

        internal virtual void CopyLocal(Transform src)
        {
            localPos = src.localPos; localRot = src.localRot; localScl = src.localScl;
        }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parentRef == null ? localPos : parentRef.TransformPoint(localPos); }
            set { localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentRef == null ? localRot : parentRef.rotation * localRot; }
            set { localRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// Multiplies the scales axis by axis and ignores rotation, so the result differs from
        /// Unity's lossyScale under a rotated, non-uniformly scaled parent.
        /// </summary>
        public Vector3 lossyScale { get { return parentRef == null ? localScl : Vector3.Scale(parentRef.lossyScale, localScl); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = localPos + localRot * Vector3.Scale(localScl, p);
            return parentRef == null ? v : parentRef.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = parentRef == null ? p : parentRef.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(localRot) * (v - localPos), localScl);
        }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        public void Translate(Vector3 t) { Translate(t, Space.Self); }
        public void Translate(Vector3 t, Space relativeTo)
        {
            position += relativeTo == Space.World ? t : TransformDirection(t);
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRot * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) localRotation = localRot * q;
            else rotation = q * rotation;
        }

        // ---- hierarchy ----
        public Transform parent { get { return parentRef; } set { SetParent(value, true); } }
        public Transform root { get { var t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// A root always reports 0, and SetSiblingIndex leaves roots where they are, as there is no
        /// scene list of roots; Unity orders root objects within their scene.
        /// </summary>
        public int GetSiblingIndex() { return parentRef == null ? 0 : parentRef.children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (parentRef == null) return;
            var list = parentRef.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.parentRef) if (t == p) return true;
            return false;
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, null) || p.destroyed) p = null;
            if (p == parentRef || destroyed) return;
            if (p != null && p.IsChildOf(this)) return;
            bool before = gameObjectRef.activeInHierarchy;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                localPosition = p == null ? wp : p.InverseTransformPoint(wp);
                localRotation = p == null ? wr : Quaternion.Inverse(p.rotation) * wr;
                localScale = p == null ? ws : Div(ws, p.lossyScale);
            }
            Engine.HierarchyActiveChanged(this, before);
        }
        internal void SetParentRaw(Transform p)
        {
            if (parentRef != null) parentRef.children.Remove(this);
            parentRef = p;
            if (p != null) p.children.Add(this);
        }

        public Transform Find(string n)
        {
            var t = FindStrict(n);
            // Unity's Find returns null when the path matches nothing; here that holds except on
            // placeholder objects, where the missing path is built instead.
            if (t != null || gameObjectRef == null || !gameObjectRef.isPlaceholder || string.IsNullOrEmpty(n)) return t;
            // Lenient placeholder: make the missing children of the path.
            var cur = this;
            foreach (var part in n.Split('/'))
            {
                var next = cur.FindStrict(part);
                if (next == null)
                {
                    next = GameObject.MakePlaceholderChild(part, cur).transformRef;
                }
                cur = next;
            }
            return cur;
        }
        public Transform FindChild(string n) { return Find(n); }
        internal Transform FindStrict(string n)
        {
            if (n == null) return null;
            var cur = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform found = null;
                foreach (var c in cur.children) if (!c.destroyed && c.gameObjectRef.name == part) { found = c; break; }
                if (found == null) return null;
                cur = found;
            }
            return cur;
        }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (var c in children.ToArray())
                foreach (var d in c.SelfAndDescendants()) yield return d;
        }

        internal T GetComponentInChildrenImpl<T>(bool includeInactive)
        {
            foreach (var t in SelfAndDescendants())
            {
                if (!includeInactive && !t.gameObjectRef.activeInHierarchy) continue;
                foreach (var c in t.gameObjectRef.components) if (!c.destroyed && c is T) return (T)(object)c;
            }
            return default(T);
        }
        internal T[] GetComponentsInChildrenImpl<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var t in SelfAndDescendants())
            {
                if (!includeInactive && !t.gameObjectRef.activeInHierarchy) continue;
                foreach (var c in t.gameObjectRef.components) if (!c.destroyed && c is T) list.Add((T)(object)c);
            }
            return list.ToArray();
        }
        internal T GetComponentInParentImpl<T>()
        {
            for (var t = this; t != null; t = t.parentRef)
            {
                if (!t.gameObjectRef.activeInHierarchy) continue;
                foreach (var c in t.gameObjectRef.components) if (!c.destroyed && c is T) return (T)(object)c;
            }
            return default(T);
        }
    }
}
