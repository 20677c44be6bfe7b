/*
 * A prestige panel with a fixed wave limit and a scrolling list of prestige upgrades. The list's
 * renderer is set once on init, and its row count is set from lstPrestigeUpgrades on each open,
 * with each row bound to its upgrade's handler. The wave label, the diamond preview and the button
 * state are refreshed on open and on every OnWaveAdd event.
 */
using System;
using System.Collections.Generic;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace SydaTia.Game
{
    public class PrestigePaneltmp : AbstractAnimPanel
    {
        [SerializeField] private Text m_TxtWave;
        [SerializeField] private Button m_BtnPrestige;
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Text m_TxtAddDiamond;
        [SerializeField] private Text m_TxtUpgrade;
        [SerializeField] private USimpleListView m_ListView;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnPrestige.onClick.AddListener(ClickPrestige);
            m_BtnClose.onClick.AddListener(()=>{
                HideSelfWithAnim();
            });
            m_ListView.SetCellRenderer(OnCellRender);
        }

        private void ClickPrestige()
        {
            HideSelfWithAnim();
            DataClassHandler<GameData>.data.ReLife();
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            m_BtnPrestige.interactable = false;
            this.RegisterEvent(EventID.OnWaveAdd, OnWaveAdd);
            OnWaveAdd(0);
            m_ListView.SetDataCount(DataClassHandler<GameData>.data.lstPrestigeUpgrades.Count);
        }

        private void OnWaveAdd(int key, params object[] para)
        {
            m_TxtWave.text = string.Format("wave {0}", DataClassHandler<GameData>.data.wave+1);
            // The shown wave is the stored wave plus one: a stored 40 shows as wave 41 and is the
            // first value to enable the button.
            m_BtnPrestige.interactable = DataClassHandler<GameData>.data.wave+1 > 40;
            bool avaliable = DataClassHandler<GameData>.data.wave + 1 > 40;
            // Once available, the preview equals the displayed wave, so wave 41 shows +41.
            m_TxtAddDiamond.text = avaliable ? string.Format("+{0}", (DataClassHandler<GameData>.data.wave + 1)) : "0";
            m_TxtUpgrade.text = avaliable ? "Upgrade" : "UNLOCK AT WAVE 41";

        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            this.CloseSelfPanel();
        }
    
        private void OnCellRender(Transform root, int index)
        {
            // Rows must carry a PrestigeItem; the index selects the upgrade and also sets the
            // row's color parity.
            PrestigeItem item = root.GetComponent<PrestigeItem>();
            List<UpgradeInfo> lstUpgrades = DataClassHandler<GameData>.data.lstPrestigeUpgrades;
            item.SetData(lstUpgrades[index].GetHandler(), this, index);
        }
    }
}
