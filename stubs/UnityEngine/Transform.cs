// Part of the stand-in for the Unity engine: Transform and RectTransform (plain: parent rotation is ignored).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Relative to self or to the world (Translate).</summary>
    public enum Space { World, Self }

    /// <summary>Position, rotation, scale and the hierarchy. position = parent.position + parent scale * localPosition (rotation aside).</summary>
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Vector3 m_LocalPosition;
        [NonSerialized] internal Vector3 m_LocalEuler;
        [NonSerialized] internal Vector3 m_LocalScale = Vector3.one;
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : Divide(value - m_Parent.position, m_Parent.lossyScale);
        }

        /// <summary>The scale in the world: the parents' scales multiplied.</summary>
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        static Vector3 Divide(Vector3 v, Vector3 by)
        {
            return new Vector3(by.x == 0f ? 0f : v.x / by.x, by.y == 0f ? 0f : v.y / by.y, by.z == 0f ? 0f : v.z / by.z);
        }

        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Quaternion localRotation { get => Quaternion.Euler(m_LocalEuler); set => m_LocalEuler = value.eulerAngles; }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        /// <summary>World rotation: the parents' Euler angles added to the local ones.</summary>
        public Quaternion rotation
        {
            // Adding Euler angles matches Unity's quaternion product only when parent and child
            // turn about the same single axis, such as z alone; other combinations give a
            // different world rotation here.
            get => m_Parent == null ? localRotation : Quaternion.Euler(m_Parent.rotation.eulerAngles + m_LocalEuler);
            set => m_LocalEuler = m_Parent == null ? value.eulerAngles : Quaternion.Euler(value.eulerAngles - m_Parent.rotation.eulerAngles).eulerAngles;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        /// <summary>Setting the parent keeps the world position.</summary>
        public Transform parent { get => m_Parent; set => SetParent(value, true); }

        public Transform root => m_Parent == null ? this : m_Parent.root;
        public int childCount => children.Count;

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent) return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            if (m_Parent is Transform old) Engine.RemoveRef(old.children, this);
            m_Parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            Engine.Refresh(gameObject);
        }

        public Transform GetChild(int index) => children[index];

        /// <summary>A direct child by name, or a path "a/b".</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.children)
                {
                    if (c.gameObject.name == part) { found = c; break; }
                }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public Transform FindChild(string n) => Find(n);

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.m_Parent) if (t == p) return true;
            return false;
        }

        /// <summary>Moves by v (rotation is ignored in both spaces).</summary>
        public void Translate(Vector3 v, Space relativeTo = Space.Self) { position += v; }

        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        internal void CopyValuesFrom(Transform o)
        {
            m_LocalPosition = o.m_LocalPosition;
            m_LocalEuler = o.m_LocalEuler;
            m_LocalScale = o.m_LocalScale;
            if (this is RectTransform r && o is RectTransform ro) r.m_SizeDelta = ro.m_SizeDelta;
        }

        /// <summary>Puts another transform in this one's place (AddComponent&lt;RectTransform&gt;).</summary>
        internal void ReplaceWith(Transform t)
        {
            GameObject go = m_GameObject;
            t.m_GameObject = go;
            t.CopyValuesFrom(this);
            t.m_Parent = m_Parent;
            if (m_Parent != null) m_Parent.children[m_Parent.children.IndexOf(this)] = t;
            foreach (Transform c in children) { c.m_Parent = t; t.children.Add(c); }
            go.components[go.components.IndexOf(this)] = t;
            go.m_Transform = t;
            destroyed = true;
        }
    }

    /// <summary>A UI transform: anchoredPosition is localPosition's x and y.</summary>
    public sealed class RectTransform : Transform
    {
        [NonSerialized] internal Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            // Unity offsets anchoredPosition from localPosition by the anchors and pivot; this
            // stub has neither, so the two always share x and y.
            get => new Vector2(m_LocalPosition.x, m_LocalPosition.y);
            set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
        }

        public Vector3 anchoredPosition3D { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
    }
}
