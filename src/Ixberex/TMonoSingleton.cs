using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// MonoBehaviour singleton: <see cref="S"/> is the scene's instance, or a new object holding
    /// one when the scene has none; <see cref="OnSingletonInit"/> is called once per instance.
    /// </summary>
    public abstract class TMonoSingleton<T> : MonoBehaviour where T : TMonoSingleton<T>
    {
        private static T m_Instance;

        public static T S
        {
            get
            {
                // Unity's == also treats a destroyed instance as null, so a new one is found.
                if (m_Instance == null)
                {
                    T instance = Object.FindObjectOfType<T>();
                    if (instance == null)
                    {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                    m_Instance = instance;
                    instance.OnSingletonInit();
                }
                return m_Instance;
            }
        }

        public virtual void OnSingletonInit()
        {
        }
    }
}
