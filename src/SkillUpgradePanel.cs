/*
 * Skill upgrade list panel. Each time it opens, it sets the list's item count to the number of
 * skill upgrades in GameData. The list view calls OnCellRender with each row's transform and
 * index, and the matching upgrade's handler is passed to that row's SkillListViewCell. The close
 * button plays the hide animation, and the panel closes when that animation finishes.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class SkillUpgradePanel : AbstractAnimPanel
    {
        #region Inspector 
        [SerializeField]
        private Button m_CloseBtn;
        [SerializeField]
        private USimpleListView m_ListView;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            this.m_CloseBtn.onClick.AddListener(HideSelfWithAnim);
            this.m_ListView.SetCellRenderer(OnCellRender);
        }
        protected override void OnOpen()
        {
            base.OnOpen();
             int upgradeDataCount = DataClassHandler<GameData>.data.skillUpgrades.Count;
             m_ListView.SetDataCount(upgradeDataCount);
        }

        private void OnCellRender(Transform root, int index)
        {
            SkillListViewCell cell = root.GetComponent<SkillListViewCell>();
            var datas = DataClassHandler<GameData>.data.skillUpgrades;
            // GetHandler's result is cast to SkillUpgradeHandler, so any other handler type throws
            // InvalidCastException; the index also picks the row's background colour.
            cell.SetData((SkillUpgradeHandler)datas[index].GetHandler(), this,index);
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
        #endregion






    }
}
