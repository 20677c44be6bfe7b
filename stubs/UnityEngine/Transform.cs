// Stand-in for Unity's Transform and RectTransform (headless).
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Headless;

namespace UnityEngine
{
    /// <summary>
    /// Position, rotation and scale of an object and its place in the hierarchy (Unity's
    /// Transform). World values combine the parents' translation, rotation and scale.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [SerializeField]
        internal Vector3 m_LocalPosition;
        [SerializeField]
        internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField]
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        #region Local and world values

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>The world scale: the product of the local scales up the hierarchy.</summary>
        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        /// <summary>A point of this transform's space in world space.</summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }

        /// <summary>A world point in this transform's space.</summary>
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(m_LocalRotation) * (local - m_LocalPosition);
            return new Vector3(Divide(v.x, m_LocalScale.x), Divide(v.y, m_LocalScale.y), Divide(v.z, m_LocalScale.z));
        }

        private static float Divide(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        /// <summary>Moves by a translation in the transform's own axes.</summary>
        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        /// <summary>Turns about an axis through a world point, moving and rotating the transform.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        #endregion

        #region Hierarchy

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return m_Children.Count; } }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>
        /// Moves the transform under a parent (null: the scene root). worldPositionStays keeps its
        /// world position, rotation and scale. Under an inactive parent it becomes inactive in the
        /// hierarchy (OnDisable), as in Unity.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_Parent)
            {
                return;
            }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
                m_LocalScale = new Vector3(Divide(scale.x, ps.x), Divide(scale.y, ps.y), Divide(scale.z, ps.z));
            }
            if (!m_GameObject.m_IsAsset)
            {
                Scene.Sync(m_GameObject);
            }
        }

        /// <summary>Moves the transform to the end of its parent's children (drawn on top).</summary>
        public void SetAsLastSibling()
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
                m_Parent.m_Children.Add(this);
            }
        }

        /// <summary>The descendant at a path of child names ("A/B"), inactive ones included, or null.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in t.m_Children)
                {
                    if (child.m_GameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(m_Children).GetEnumerator();
        }

        /// <summary>The first T on this object or below, depth first; inactive objects only if asked.</summary>
        internal T FindInChildren<T>(bool includeInactive)
        {
            return includeInactive || m_GameObject.activeChain ? FindBelow<T>(includeInactive) : default(T);
        }

        private T FindBelow<T>(bool includeInactive)
        {
            if (!includeInactive && !m_GameObject.m_ActiveSelf)
            {
                return default(T);
            }
            T found = m_GameObject.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in m_Children)
            {
                found = child.FindBelow<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        internal T[] CollectInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            if (includeInactive || m_GameObject.activeChain)
            {
                Collect(list, includeInactive);
            }
            return list.ToArray();
        }

        private void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !m_GameObject.m_ActiveSelf)
            {
                return;
            }
            list.AddRange(m_GameObject.GetComponents<T>());
            foreach (Transform child in m_Children)
            {
                child.Collect(list, includeInactive);
            }
        }

        #endregion
    }

    /// <summary>
    /// Every Transform headless is a RectTransform; sizeDelta is the size of a UI element in
    /// pixels (100 x 100 unless set).
    /// </summary>
    public sealed class RectTransform : Transform
    {
        [SerializeField]
        private Vector2 m_SizeDelta = new Vector2(100, 100);

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }
    }
}
