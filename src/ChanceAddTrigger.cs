/*
 * Implements a trigger that fires when the wheel chance count changes: Start stores the listener
 * and subscribes to WheelChanceChanged, the handler reports to that listener, and Stop drops the
 * listener and unsubscribes.
 */
using System;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// 激活条件：转盘机会数量变化
    /// </summary>
    public class ChanceAddTrigger : ITrigger
    {
        public bool isReady
        {
            get { return true; }
        }

        private int m_NeedTaskId;

        public void SetParam(params object[] param) { }

        protected Action<bool, ITrigger> m_Listener = null;

        public void Start(Action<bool, ITrigger> l)
        {
            m_Listener = l;
            EventSystem.S.Register(EventID.WheelChanceChanged, OnEventListerner);
        }

        public void Stop()
        {
            m_Listener = null;
            EventSystem.S.UnRegister(EventID.WheelChanceChanged, OnEventListerner);
        }

        protected void OnEventListerner(int key, params object[] args)
        {
            if (m_Listener == null)
            {
                return;
            }
            if (isReady)
            {
                // isReady is always true, so the first event reports success and clears the
                // listener. Later events then return early until Start runs again, though the
                // subscription itself stays until Stop.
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
