// Stand-in for Unity's GameObject (headless).
using System;
using System.Collections.Generic;
using UnityEngine.Headless;

namespace UnityEngine
{
    /// <summary>
    /// An object of the scene (or of a prefab asset) holding a Transform and components.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        /// <summary>True for the objects of a loaded prefab: assets are never awake or updated.</summary>
        internal bool m_IsAsset;
        /// <summary>Being destroyed: no longer active, its scripts get OnDisable and OnDestroy.</summary>
        internal bool m_Dying;
        private string m_Tag = "Untagged";
        private RectTransform m_Transform;

        /// <summary>A new empty active object in the scene.</summary>
        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_IsAsset = asset;
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!asset)
            {
                Scene.Register(this);
            }
        }

        public Transform transform { get { return m_Transform; } }

        public GameObject gameObject { get { return this; } }

        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public bool activeSelf { get { return m_ActiveSelf; } }

        /// <summary>Active itself and under active parents, in the scene (never for an asset).</summary>
        public bool activeInHierarchy
        {
            get { return !m_IsAsset && !m_Dying && !m_Destroyed && activeChain; }
        }

        /// <summary>Active itself and under active parents, whether in the scene or in an asset.</summary>
        internal bool activeChain
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>Activates or deactivates the object; its scripts get Awake/OnEnable or OnDisable.</summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            Scene.Sync(this);
        }

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds a component (and those it requires); on an active object it wakes at once.</summary>
        public Component AddComponent(Type type)
        {
            Component c = AddComponentRaw(type);
            if (!m_IsAsset)
            {
                Scene.SyncComponent(c);
            }
            return c;
        }

        /// <summary>Adds a component and those it requires, without waking anything.</summary>
        internal Component AddComponentRaw(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null)
                {
                    Component added = AddComponentRaw(req.m_Type0);
                    if (!m_IsAsset)
                    {
                        Scene.SyncComponent(added);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (!m_IsAsset)
            {
                Scene.Register(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && c is T t)
                {
                    list.Add(t);
                }
            }
            return list.ToArray();
        }

        #endregion
    }
}
