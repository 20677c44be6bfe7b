/*
 * Shows the prestige state and enables the prestige button once the current wave passes the next
 * prestige row's waveThreshold. The tower level and the current and next bonus labels are filled
 * once on open. The wave label and button state are refreshed on every OnWaveAdd event. Pressing
 * the button hides the panel and calls ReLife, and the panel closes after its hide animation.
 */
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class PrestigePanel : AbstractAnimPanel
    {
        [SerializeField] private Text m_TxtWave;
        [SerializeField] private Text m_TxtTowerLevel;
        [SerializeField] private Text m_TxtCurrentBonus;
        [SerializeField] private Text m_TxtNextBonus;
        [SerializeField] private Text m_TxtBtnDes;
        [SerializeField] private Button m_BtnPrestige;
        [SerializeField] private Button m_BtnClose;

        private int m_NextPrestigeId;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnPrestige.onClick.AddListener(ClickPrestige);
            m_BtnClose.onClick.AddListener(()=>{
                HideSelfWithAnim();
            });
        }

        private void ClickPrestige()
        {
            HideSelfWithAnim();
            DataClassHandler<GameData>.data.ReLife();
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // The button starts disabled; the OnWaveAdd call at the end of this method sets its
            // real state.
            m_BtnPrestige.interactable = false;
            this.RegisterEvent(EventID.OnWaveAdd, OnWaveAdd);
            m_TxtTowerLevel.text = (TowerMgr.S.GetTotalLevel()-12).ToString();
            m_TxtCurrentBonus.text = string.Format("X{0}", TDPrestigesTable.GetData(DataClassHandler<GameData>.data.prestiges).bonusFactor);
            // With a table of 5 rows and prestiges at 4, there is no next row, so MAX is shown.
            m_TxtNextBonus.text = DataClassHandler<GameData>.data.prestiges + 1 >= TDPrestigesTable.count ? "MAX" : string.Format("X{0}", TDPrestigesTable.GetData(DataClassHandler<GameData>.data.prestiges + 1).bonusFactor);
            // Shows the next threshold plus one, the first wave number that enables the button: a
            // threshold of 40 reads Wave 41 (at the last prestige, the last row's threshold).
            m_TxtBtnDes.text = string.Format("{0} \n{1} {2}", TDLanguageTable.Get("PreAvaliable"), TDLanguageTable.Get("Wave"), PrestigesMgr.S.GetPrestigeThreshold(DataClassHandler<GameData>.data.prestiges + 1) +1);
            OnWaveAdd(0);
        }

        private void OnWaveAdd(int key, params object[] para)
        {
            // The stored wave is shown plus one, and the same plus-one value is compared with the
            // threshold.
            m_TxtWave.text = (DataClassHandler<GameData>.data.wave + 1).ToString();
            // With a threshold of 40, a stored wave of 39 leaves the button off and a stored wave
            // of 40 turns it on; at the last row it stays off.
            m_BtnPrestige.interactable = DataClassHandler<GameData>.data.prestiges + 1 >= TDPrestigesTable.count ? 
                false : DataClassHandler<GameData>.data.wave + 1 > TDPrestigesTable.GetData(DataClassHandler<GameData>.data.prestiges + 1).waveThreshold ;
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            this.CloseSelfPanel();
        }
    }
}
