using System;
using System.Collections.Generic;

namespace Ixberex
{
    /// <summary>
    /// An event handler: the key it was sent with and the values sent along.
    /// </summary>
    public delegate void OnEvent(int key, params object[] param);

    /// <summary>
    /// Events by int key (or by any enum, as its int value). A handler may register or unregister
    /// handlers, itself included, while an event is being sent: one unregistered during a send is
    /// not called after that, one registered during a send is called from the next send on.
    /// </summary>
    public class EventSystem : TSingleton<EventSystem>
    {
        private readonly Dictionary<int, List<OnEvent>> m_Handlers = new Dictionary<int, List<OnEvent>>();

        public EventSystem()
        {
        }

        public void Register(int key, OnEvent handler)
        {
            List<OnEvent> list;
            if (!m_Handlers.TryGetValue(key, out list))
            {
                list = new List<OnEvent>();
                m_Handlers.Add(key, list);
            }
            if (!list.Contains(handler))
            {
                list.Add(handler);
            }
        }

        public void Register<T>(T key, OnEvent handler) where T : IConvertible
        {
            Register(Convert.ToInt32(key), handler);
        }

        public void UnRegister(int key, OnEvent handler)
        {
            List<OnEvent> list;
            if (m_Handlers.TryGetValue(key, out list))
            {
                list.Remove(handler);
            }
        }

        public void UnRegister<T>(T key, OnEvent handler) where T : IConvertible
        {
            UnRegister(Convert.ToInt32(key), handler);
        }

        public void Send(int key, params object[] param)
        {
            List<OnEvent> list;
            if (!m_Handlers.TryGetValue(key, out list) || list.Count == 0)
            {
                return;
            }
            // A copy is walked so that handlers may change the list.
            OnEvent[] handlers = list.ToArray();
            for (int i = 0; i < handlers.Length; i++)
            {
                if (list.Contains(handlers[i]))
                {
                    handlers[i](key, param);
                }
            }
        }

        public void Send<T>(T key, params object[] param) where T : IConvertible
        {
            Send(Convert.ToInt32(key), param);
        }
    }
}
