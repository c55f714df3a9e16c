// Stand-in for the Unity engine's Transform and RectTransform: a hierarchy of local positions,
// rotations and scales whose world values follow the parents.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;
        [NonSerialized] internal Transform parentField;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentField == null ? localPos : parentField.TransformPoint(localPos);
            set => localPos = parentField == null ? value : parentField.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentField == null ? localRot : parentField.rotation * localRot;
            set => localRot = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentField == null ? localScl : Vector3.Scale(parentField.lossyScale, localScl);

        /// <summary>
        /// These setters only spin about Z to face the vector in the XY plane. Unity's setters
        /// rotate in 3D with FromToRotation.
        /// </summary>
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.Euler(0, 0, Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.Euler(0, 0, Mathf.Atan2(-value.x, value.y) * Mathf.Rad2Deg); }
        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>
        /// World points come from lossyScale and then rotation, not from a full matrix. So under a
        /// parent with non-uniform scale, a rotated child maps differently than in Unity, where the
        /// skew is kept.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public Transform parent { get => parentField; set => SetParent(value, true); }
        public Transform root { get { Transform t = this; while (t.parentField != null) t = t.parentField; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public int GetSiblingIndex() => parentField == null ? 0 : parentField.children.IndexOf(this);
        public void SetSiblingIndex(int i) { if (parentField == null) return; parentField.children.Remove(this); parentField.children.Insert(Math.Min(i, parentField.children.Count), this); }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentField) if (t == p) return true; return false; }
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (string part in path.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in cur.children) if (c.gameObject.name == part) { found = c; break; }
                if (found == null) return null;
                cur = found;
            }
            return cur;
        }
        public Transform FindChild(string path) => Find(path);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scl = lossyScale;
            bool was = gameObject.activeInHierarchy;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(ps.x == 0 ? scl.x : scl.x / ps.x, ps.y == 0 ? scl.y : scl.y / ps.y, ps.z == 0 ? scl.z : scl.z / ps.z);
            }
            bool now = gameObject.activeInHierarchy;
            if (!was && now) gameObject.Activated();
            else if (was && !now) gameObject.Deactivated();
        }
        internal void SetParentRaw(Transform p)
        {
            if (parentField != null) parentField.children.Remove(this);
            parentField = p;
            if (p != null) p.children.Add(this);
        }
        internal void MoveTo(Transform other)
        {
            other.localPos = localPos; other.localRot = localRot; other.localScl = localScl;
            other.parentField = parentField;
            if (parentField != null) parentField.children[parentField.children.IndexOf(this)] = other;
            other.children = children;
            foreach (Transform c in children) c.parentField = other;
        }
        public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null); }

        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(Vector3 t, Space space) => position += space == Space.Self ? rotation * t : t;
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Translate(float x, float y, float z, Space space) => Translate(new Vector3(x, y, z), space);
        public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
        public void Rotate(Vector3 euler, Space space)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (space == Space.Self) localRot = localRot * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Rotate(float x, float y, float z, Space space) => Rotate(new Vector3(x, y, z), space);
        /// <summary>
        /// This turns right toward the target in the XY plane. Unity's LookAt points forward, the Z
        /// axis, at the target.
        /// </summary>
        public void LookAt(Transform target) { Vector3 d = target.position - position; right = d; }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// Anchors are ignored here: anchoredPosition is just the local position, and rect uses
        /// sizeDelta as the whole size. Unity measures both from the anchors.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }
}
