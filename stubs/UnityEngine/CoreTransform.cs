// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform (hierarchy, local and world space).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentRef;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        public bool hasChanged;

        internal void CopyFrom(Transform other)
        {
            localPosition = other.localPosition; localRotation = other.localRotation; localScale = other.localScale;
            parentRef = other.parentRef;
            if (parentRef != null) parentRef.children[parentRef.children.IndexOf(other)] = this;
            children.AddRange(other.children);
            foreach (var c in children) c.parentRef = this;
        }

        public Transform parent { get => parentRef; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentRef != null) t = t.parentRef; return t; } }
        public int childCount => children.Count;
        public int GetChildCount() => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentRef) return;
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            var before = Player.ActiveStates(gameObject);
            if (parentRef != null) parentRef.children.Remove(this);
            parentRef = p;
            if (p != null) p.children.Add(this);
            else gameObject.sceneHandle = SceneManagement.SceneManager.activeHandle;
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            Player.ApplyActiveChanges(before);
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 position
        {
            get => parentRef == null ? localPosition : parentRef.TransformPoint(localPosition);
            set => localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentRef == null ? localRotation : parentRef.rotation * localRotation;
            set => localRotation = parentRef == null ? value : Quaternion.Inverse(parentRef.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 lossyScale
        {
            get
            {
                if (parentRef == null) return localScale;
                var p = parentRef.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentRef == null ? local : parentRef.TransformPoint(local);
        }
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = parentRef == null ? p : parentRef.InverseTransformPoint(p);
            var v = Quaternion.Inverse(localRotation) * (q - localPosition);
            return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
        }
        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v) => TransformPoint(v) - TransformPoint(Vector3.zero);
        public Vector3 InverseTransformVector(Vector3 v) => InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero);

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo)
            => position += relativeTo == Space.World ? translation : TransformDirection(translation);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) Rotate(axis, angle);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string n) => Find(n);
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentRef) if (t == p) return true; return false; }
        public int GetSiblingIndex() => parentRef == null ? 0 : parentRef.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (parentRef == null) return;
            parentRef.children.Remove(this);
            parentRef.children.Insert(Mathf.Clamp(index, 0, parentRef.children.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null); }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);

        Rect ParentRect => parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
        Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                var a = new Vector2(Mathf.Lerp(anchorMin.x, anchorMax.x, pivot.x), Mathf.Lerp(anchorMin.y, anchorMax.y, pivot.y));
                return new Vector2(pr.x + a.x * pr.width, pr.y + a.y * pr.height);
            }
        }
        public Vector2 anchoredPosition
        {
            get { var r = AnchorReference; return new Vector2(localPosition.x - r.x, localPosition.y - r.y); }
            set { var r = AnchorReference; localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { anchoredPosition = new Vector2(value.x, value.y); localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
        }
        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                float w = sizeDelta.x + (anchorMax.x - anchorMin.x) * pr.width, h = sizeDelta.y + (anchorMax.y - anchorMin.y) * pr.height;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }
        public Vector2 offsetMin
        {
            get { var a = anchoredPosition; return new Vector2(a.x - sizeDelta.x * pivot.x, a.y - sizeDelta.y * pivot.y); }
            set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get { var a = anchoredPosition; return new Vector2(a.x + sizeDelta.x * (1 - pivot.x), a.y + sizeDelta.y * (1 - pivot.y)); }
            set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var pr = ParentRect;
            if (axis == Axis.Horizontal) sizeDelta = new Vector2(size - (anchorMax.x - anchorMin.x) * pr.width, sizeDelta.y);
            else sizeDelta = new Vector2(sizeDelta.x, size - (anchorMax.y - anchorMin.y) * pr.height);
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
            corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
        }
    }
}
