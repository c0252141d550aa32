// Part of the stand-in for the Unity engine: Transform and RectTransform (Unity's anchor, pivot and size rules).
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Transform : Component
    {
        Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        Vector3 m_localScale = Vector3.one;

        public Transform parent { get { return m_parent; } }
        public Transform root { get { return m_parent == null ? this : m_parent.root; } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }

        public virtual Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }
        public Vector3 localEulerAngles { get; set; }
        public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }
        public Vector3 position
        {
            // World position here combines only the parents' offsets and scales, so rotation set
            // through localEulerAngles never moves children, unlike Unity's Transform.
            get { return m_parent == null ? localPosition : m_parent.position + Vector3.Scale(m_parent.lossyScale, localPosition); }
            set { localPosition = m_parent == null ? value : Vector3.Scale(value - m_parent.position, Inverse(m_parent.lossyScale)); }
        }
        static Vector3 Inverse(Vector3 v) { return new Vector3(v.x == 0 ? 0 : 1 / v.x, v.y == 0 ? 0 : 1 / v.y, v.z == 0 ? 0 : 1 / v.z); }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent) return;
            var go = gameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            if (m_parent != null) m_parent.m_children.Remove(this); else PlayerLoop.s_roots.Remove(go);
            m_parent = p;
            if (p != null) p.m_children.Add(this); else if (!go.m_asset && !go.m_destroyed) PlayerLoop.s_roots.Add(go);
            if (worldPositionStays)
            {
                localScale = p == null ? scale : Vector3.Scale(scale, Inverse(p.lossyScale));
                position = pos;
            }
            if (wasActive == go.activeInHierarchy || go.m_destroyed) return;
            foreach (var t in Descendants())
                if (wasActive) t.gameObject.Deactivate(); else t.gameObject.Activate();
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.m_children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        internal IEnumerable<Transform> Descendants()
        {
            yield return this;
            foreach (var c in m_children.ToArray())
                foreach (var d in c.Descendants()) yield return d;
        }

        internal virtual void TakeOver(Transform old)
        {
            m_gameObject = old.m_gameObject;
            m_parent = old.m_parent;
            m_children.AddRange(old.m_children);
            foreach (var c in m_children) c.m_parent = this;
            if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(old)] = this;
            m_localScale = old.m_localScale;
            m_localPosition = old.m_localPosition;
            localEulerAngles = old.localEulerAngles;
            old.m_destroyed = true;
        }

        internal virtual void CopyFrom(Transform t)
        {
            m_localPosition = t.m_localPosition;
            m_localScale = t.m_localScale;
            localEulerAngles = t.localEulerAngles;
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition, sizeDelta = new Vector2(100, 100);

        Rect ParentRect
        {
            get
            {
                var p = parent as RectTransform;
                return p != null ? p.rect : new Rect(0, 0, Screen.width, Screen.height);
            }
        }
        Vector2 AnchorReference
        {
            get
            {
                Rect r = ParentRect;
                return r.min + Vector2.Scale(r.size, anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot));
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = Vector2.Scale(ParentRect.size, anchorMax - anchorMin) + sizeDelta;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(anchoredPosition.x, anchoredPosition.y, m_localPosition.z); }
            set { anchoredPosition = value; m_localPosition.z = value.z; }
        }

        public override Vector3 localPosition
        {
            get { Vector2 p = AnchorReference + anchoredPosition; return new Vector3(p.x, p.y, m_localPosition.z); }
            set { anchoredPosition = (Vector2)value - AnchorReference; m_localPosition.z = value.z; }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 s = sizeDelta;
            s[i] = size - ParentRect.size[i] * (anchorMax[i] - anchorMin[i]);
            sizeDelta = s;
        }

        internal override void TakeOver(Transform old)
        {
            base.TakeOver(old);
            m_localPosition = Vector3.zero;
        }

        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            var r = t as RectTransform;
            if (r == null) return;
            anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot;
            anchoredPosition = r.anchoredPosition; sizeDelta = r.sizeDelta;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera is ignored and the point's x and y are returned unchanged; Unity projects the
        /// point through the camera and uses it directly only when the camera is null.
        /// </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return worldPoint; }
    }
}
