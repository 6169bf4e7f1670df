// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, sibling order and local/world position, rotation, scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        public Transform parent { get => m_Parent; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        internal Transform Root => m_Parent is null ? this : m_Parent.Root;

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Vector3 position
        {
            get => m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value);
        }

        internal Quaternion rotation
        {
            get => m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        internal Vector3 lossyScale => m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        // Maps a point from this transform's local space to world space (parent scale, rotation and position composed).
        internal Vector3 TransformPoint(Vector3 p)
        {
            p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent is null ? p : m_Parent.TransformPoint(p);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            if (!(m_Parent is null)) p = m_Parent.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
        }

        static float Div(float a, float b) => b == 0f ? a : a / b;
        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));

        public void Rotate(Vector3 axis, float angle) => m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (ReferenceEquals(p, m_Parent)) return;
            for (Transform t = p; !(t is null); t = t.m_Parent)
                if (ReferenceEquals(t, this)) return;
            bool wasActive = go.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            m_Parent?.children.Remove(this);
            m_Parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                m_LocalScale = p is null ? scale : Div(scale, p.lossyScale);
            }
            if (wasActive != go.activeInHierarchy) Engine.ActivationChanged(go);
        }

        List<Transform> Siblings => m_Parent?.children;
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetSiblingIndex(int index)
        {
            var s = Siblings;
            if (s == null) return;
            s.Remove(this);
            s.Insert(Math.Clamp(index, 0, s.Count), this);
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
    }
}
