/*
 * A trigger that listens for OnTaskAdd between Start and Stop and reports each event to the
 * listener; SetParam reads a task id from param[0] as an integer.
 */
using Ixberex;
using System;

namespace SydaTia.Game
{
    // 激活条件：任务已开始，添加了某个任务
    public class TaskStartTrigger : ITrigger
    {
        public bool isReady
        {
            // Always false, so each OnTaskAdd event reports false to the listener, and the
            // listener is kept for later events.
            get { return false; }
        }

        private int m_NeedTaskId;

        public void SetParam(params object[] param)
        {
            // int.Parse throws on a first parameter that is missing or not numeric.
            m_NeedTaskId = int.Parse(param[0].ToString());
        }

        protected Action<bool, ITrigger> m_Listener = null;

        public void Start(Action<bool, ITrigger> l)
        {
            m_Listener = l;
            EventSystem.S.Register(EventID.OnTaskAdd, OnEventListerner);
        }

        public void Stop()
        {
            m_Listener = null;
            EventSystem.S.UnRegister(EventID.OnTaskAdd, OnEventListerner);
        }

        protected void OnEventListerner(int key, params object[] args)
        {
            if (m_Listener == null)
            {
                return;
            }
            if (isReady)
            {
                m_Listener.Invoke(true, this);
                m_Listener = null;
            }
            else
            {
                m_Listener.Invoke(false, this);
            }
        }
    }
}
