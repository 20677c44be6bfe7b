// Stand-in for Unity's UnityEvent and UnityAction (headless).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>A listener without arguments.</summary>
    public delegate void UnityAction();

    /// <summary>A listener with one argument.</summary>
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>An event with listeners added at run time (Unity's UnityEvent).</summary>
    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        /// <summary>Calls the listeners in the order they were added.</summary>
        public void Invoke()
        {
            foreach (UnityAction call in m_Calls.ToArray())
            {
                call();
            }
        }
    }

    /// <summary>An event with one argument (Unity's UnityEvent&lt;T0&gt;).</summary>
    [Serializable]
    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            m_Calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in m_Calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}
