// Stand-in for the Unity engine's Transform and RectTransform: the object hierarchy (parent,
// ordered children, lookups by name and path) with local position, rotation and scale composed
// through the parents into world values.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = new Vector3(1f, 1f, 1f);

        internal Transform() { }

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 position
        {
            get { return parentTr == null ? localPos : parentTr.TransformPoint(localPos); }
            set { localPos = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Quaternion rotation
        {
            get { return parentTr == null ? localRot : parentTr.rotation * localRot; }
            set { localRot = parentTr == null ? value : Quaternion.Inverse(parentTr.rotation) * value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        // World scale as the product of the scales up the chain (rotation ignored, as Unity's
        // lossy scale approximates).
        internal Vector3 LossyScale
        {
            get { return parentTr == null ? localScl : Vector3.Scale(parentTr.LossyScale, localScl); }
        }

        /// <summary>
        /// This is internal here, so scripts cannot call it, while Unity's TransformPoint and
        /// InverseTransformPoint are public members of Transform.
        /// </summary>
        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localRot * Vector3.Scale(localScl, p) + localPos;
            return parentTr == null ? inParent : parentTr.TransformPoint(inParent);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentTr == null ? p : parentTr.InverseTransformPoint(p);
            Vector3 q = Quaternion.Inverse(localRot) * (inParent - localPos);
            return new Vector3(Div(q.x, localScl.x), Div(q.y, localScl.y), Div(q.z, localScl.z));
        }

        private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        // --- hierarchy ---

        public Transform parent
        {
            get { return parentTr; }
            set { SetParent(value, true); }
        }

        public Transform root { get { return parentTr == null ? this : parentTr.root; } }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTr) return;
            for (Transform t = p; t != null; t = t.parentTr)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot make a transform a child of itself or of its children.");
                    return;
                }
            }
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = LossyScale;
            bool wasLive = World.IsLive(go);

            World.Detach(this);
            parentTr = p;
            if (p != null) p.children.Add(this);
            else World.AddRoot(go);

            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p == null ? new Vector3(1f, 1f, 1f) : p.LossyScale;
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            bool live = World.IsLive(go);
            if (wasLive != live) World.LiveChanged(go, live);
        }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
        /// throws a UnityException saying the transform child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string n)
        {
            return FindPath(this, n.Split('/'), 0);
        }

        private static Transform FindPath(Transform from, string[] parts, int i)
        {
            if (i == parts.Length) return from;
            foreach (Transform child in from.children)
            {
                if (child.go.name != parts[i]) continue;
                Transform found = FindPath(child, parts, i + 1);
                if (found != null) return found;
            }
            return null;
        }

        internal List<Transform> Siblings
        {
            get
            {
                if (parentTr != null) return parentTr.children;
                List<Transform> list = new List<Transform>();
                foreach (GameObject r in World.roots) list.Add(r.tr);
                return list;
            }
        }

        public int GetSiblingIndex() { return Siblings.IndexOf(this); }

        public void SetAsLastSibling()
        {
            if (parentTr == null)
            {
                World.roots.Remove(go);
                World.roots.Add(go);
                return;
            }
            parentTr.children.Remove(this);
            parentTr.children.Add(this);
        }

        // Walks the children by index, like Unity's enumerator: changes made while walking show.
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }

        // --- movement ---

        public void Translate(Vector3 translation) { position += rotation * translation; }

        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }

    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }

        /// <summary>
        /// This is a plain stored value that affects nothing else. In Unity the rect's size is
        /// sizeDelta plus the span of its anchors in the parent, and children anchored to it follow
        /// its changes.
        /// </summary>
        public Vector2 sizeDelta;
    }
}
