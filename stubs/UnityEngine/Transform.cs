// Stand-in for Unity's Transform and RectTransform: the scene hierarchy and plain position,
// rotation and scale values (no layout or rendering).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition { get; set; }
        /// <summary>
        /// position, rotation and lossyScale return the local values here, ignoring every parent.
        /// In Unity they compose the values up the hierarchy.
        /// </summary>
        public Vector3 position { get { return localPosition; } set { localPosition = value; } }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 lossyScale { get { return localScale; } }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
        public Vector3 eulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return eulerAngles; } set { eulerAngles = value; } }
        public Vector3 forward { get { return localRotation * new Vector3(0, 0, 1); } }
        public Vector3 up { get { return localRotation * new Vector3(0, 1, 0); } }
        public Vector3 right { get { return localRotation * new Vector3(1, 0, 0); } }

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public int childCount { get { return Children.Count; } }
        public Transform GetChild(int index) { return Children[index]; }
        public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.Children.IndexOf(this); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null) return;
            parentTransform.Children.Remove(this);
            parentTransform.Children.Insert(System.Math.Min(index, parentTransform.Children.Count), this);
        }

        /// <summary>
        /// worldPositionStays is ignored here and local values never change. Unity recomputes them
        /// when it is true, so the world pose is kept.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            bool wasActive = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.Children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.Children.Add(this);
            if (!wasActive && gameObject.activeInHierarchy) Engine.Activate(gameObject);
        }

        public void DetachChildren() { foreach (var c in Children.ToList()) c.SetParent(null); }

        /// <summary>A child by name, or by a path of names split by '/'.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.Children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public bool IsChildOf(Transform other) { for (var t = this; t != null; t = t.parent) if (t == other) return true; return false; }

        internal IEnumerable<Transform> Descendants()
        {
            yield return this;
            foreach (var c in Children.ToList()) foreach (var d in c.Descendants()) yield return d;
        }

        public void Rotate(Vector3 euler) { localRotation = localRotation * Quaternion.Euler(euler); }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 euler, Space relativeTo) { if (relativeTo == Space.Self) Rotate(euler); else rotation = Quaternion.Euler(euler) * rotation; }
        /// <summary>
        /// Both LookAt overloads do nothing in this stub. Unity rotates the transform to face the
        /// target.
        /// </summary>
        public void LookAt(Transform target) { }
        public void LookAt(Vector3 worldPosition) { }
        /// <summary>
        /// Only localPosition is added here. Unity applies the rotation, the scale and the parents'
        /// transforms too.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return localPosition + p; }
        public IEnumerator GetEnumerator() { return Children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 pivot { get; set; }
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Rect rect { get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); } }

        internal void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            localRotation = other.localRotation;
            var r = other as RectTransform;
            if (r == null) return;
            anchoredPosition = r.anchoredPosition; sizeDelta = r.sizeDelta; anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot;
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size) { sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size); }
        public enum Axis { Horizontal, Vertical }
    }
}
