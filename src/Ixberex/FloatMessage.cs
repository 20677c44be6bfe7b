using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    /// <summary>
    /// Short messages shown for a moment in <see cref="EngineUI.FloatMessagePanel"/>.
    /// </summary>
    public class FloatMessage : TSingleton<FloatMessage>
    {
        public void ShowMsg(string msg)
        {
            UIMgr.S.OpenTopPanel(EngineUI.FloatMessagePanel, null, msg);
        }
    }

    /// <summary>
    /// Shows the message it is opened with, and closes itself after
    /// <see cref="SHOW_TIME"/> unscaled seconds; a new message restarts the time.
    /// </summary>
    public class FloatMessagePanel : AbstractPanel
    {
        private const float SHOW_TIME = 1.5f;

        [SerializeField] private Text m_TxtMsg;
        private int m_TimerID = -1;

        protected override void OnPanelOpen(params object[] args)
        {
            m_TxtMsg.text = args[0] as string;
            Timer.S.Cancel(m_TimerID);
            m_TimerID = Timer.S.Post2Really(count => CloseSelfPanel(), SHOW_TIME);
        }
    }
}
