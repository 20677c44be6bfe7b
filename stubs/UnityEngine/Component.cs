// Stand-in for Unity's Component and Behaviour (headless).

namespace UnityEngine
{
    /// <summary>A part of a GameObject (Unity's Component).</summary>
    public class Component : Object
    {
        internal GameObject m_GameObject;
        /// <summary>Awake has run (the object has been active in the scene).</summary>
        internal bool m_Awoken;
        /// <summary>OnEnable has run without an OnDisable after it.</summary>
        internal bool m_Live;

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject.transform; } }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return transform.FindInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return transform.CollectInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return transform.CollectInChildren<T>(includeInactive);
        }

        /// <summary>The first T on this object or one above it.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_Parent)
            {
                T found = t.m_GameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        #region Engine hooks

        /// <summary>Enabled by itself (a Behaviour or Renderer can be turned off).</summary>
        internal virtual bool enabledSelf { get { return true; } }

        internal virtual void EngineAwake()
        {
        }

        internal virtual void EngineEnable()
        {
        }

        internal virtual void EngineDisable()
        {
        }

        internal virtual void EngineDestroy()
        {
        }

        #endregion
    }

    /// <summary>A component that can be enabled and disabled (Unity's Behaviour).</summary>
    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        /// <summary>Enabling or disabling an awake behaviour sends OnEnable or OnDisable.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                Headless.Scene.SyncEnabled(this);
            }
        }

        /// <summary>Enabled and on an object active in the hierarchy.</summary>
        public bool isActiveAndEnabled { get { return m_Live; } }

        internal override bool enabledSelf { get { return m_Enabled; } }
    }
}
