/*
 * Implements a one-shot trigger that waits for the UnLockPicBtn event: Start resets the ready flag
 * and subscribes, the first event afterwards marks it ready and reports success, and Stop
 * unsubscribes.
 */
using Ixberex;

namespace SydaTia.Game
{
    public class CheckBtnEnableTrigger : ITrigger
    {
        private System.Action<bool, ITrigger> m_Listener;
        private bool m_IsBtnEnable;

        public bool isReady
        {
            get { return m_IsBtnEnable; }
        }

        public void SetParam(params object[] param) { }

        public void Start(System.Action<bool, ITrigger> l)
        {
            m_Listener = l;
            // Reset on each Start so that isReady stays false until an event arrives after this
            // subscription.
            m_IsBtnEnable = false;
            EventSystem.S.Register(EventID.UnLockPicBtn, OnTriggerStart);
        }

        public void Stop()
        {
            EventSystem.S.UnRegister(EventID.UnLockPicBtn, OnTriggerStart);
            m_Listener = null;
        }

        private void OnTriggerStart(int key, params object[] param)
        {
            if (m_Listener == null)
            {
                return;
            }
            m_IsBtnEnable = true;
            m_Listener.Invoke(true, this);
            m_Listener = null;
        }
    }
}
