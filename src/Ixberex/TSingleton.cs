namespace Ixberex
{
    /// <summary>
    /// Plain singleton: the first read of <see cref="S"/> creates the instance and then calls
    /// <see cref="OnSingletonInit"/> on it, once.
    /// </summary>
    public abstract class TSingleton<T> where T : TSingleton<T>, new()
    {
        private static T m_Instance;

        public static T S
        {
            get
            {
                if (m_Instance == null)
                {
                    // Set before the init so that an init reading S gets this instance.
                    m_Instance = new T();
                    m_Instance.OnSingletonInit();
                }
                return m_Instance;
            }
        }

        public virtual void OnSingletonInit()
        {
        }
    }
}
