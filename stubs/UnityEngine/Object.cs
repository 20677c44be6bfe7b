// Stand-in for Unity's Object (headless): naming, null semantics, Instantiate and Destroy.
using System.Collections.Generic;
using UnityEngine.Headless;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null and converts
    /// to false, as in Unity.
    /// </summary>
    public class Object
    {
        private static int s_NextId;
        private readonly int m_InstanceId = ++s_NextId;
        private string m_Name = "";
        internal bool m_Destroyed;

        /// <summary>The name; a component has the name of its GameObject.</summary>
        public string name
        {
            get
            {
                Component c = this as Component;
                return c != null && c.m_GameObject != null ? c.m_GameObject.name : m_Name;
            }
            set
            {
                Component c = this as Component;
                if (c != null && c.m_GameObject != null)
                {
                    c.m_GameObject.name = value;
                }
                else
                {
                    m_Name = value;
                }
            }
        }

        public int GetInstanceID()
        {
            return m_InstanceId;
        }

        #region Null semantics

        public static implicit operator bool(Object o)
        {
            return (object)o != null && !o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !this;
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        #endregion

        #region Instantiate, Destroy, Find

        /// <summary>
        /// Clones a GameObject with its whole hierarchy, as a root object keeping the original's
        /// local position.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null);
        }

        /// <summary>Clones under a parent; the clone keeps the original's local values.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent);
        }

        /// <summary>Destroys a GameObject with its children at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            Scene.QueueDestroy(obj);
        }

        /// <summary>Keeps an object across scene loads; there is one scene headless, so nothing to do.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>The first component of type T on an active GameObject of the scene, or null.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Scene.Objects())
            {
                if (go.activeInHierarchy)
                {
                    T found = go.GetComponent(typeof(T)) as T;
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>The components of type T on the scene's objects (active ones unless asked), in creation order.</summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            List<T> list = new List<T>();
            foreach (GameObject go in Scene.Objects())
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    list.AddRange(go.GetComponents<T>());
                }
            }
            return list.ToArray();
        }

        #endregion
    }
}
