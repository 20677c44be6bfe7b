using System.Collections.Generic;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// One plane slot in the save: its index, its current skill (-1 for none) and its speed and
    /// power upgrades (the upgrade table's Tower rows).
    /// </summary>
    public class TowerData
    {
        public int m_Index;
        public int m_CurrentSkill = -1;
        public List<UpgradeInfo> lstUpgrades = new List<UpgradeInfo>();

        private UpgradeInfoHelper m_Helper;
        private PlaneItem m_Entity;

        /// <summary>
        /// Builds the handlers and adds the Tower rows that the save lacks.
        /// </summary>
        public void Init()
        {
            m_Helper = new UpgradeInfoHelper("Tower", lstUpgrades);
            m_Helper.InitAsTable();
        }

        public UpgradeHandler GetHandlerByKey(string key)
        {
            return m_Helper.GetHandlerByKey(key);
        }

        /// <summary>
        /// The level the slot shows: speed level + power level - 3, at least 0.
        /// </summary>
        public int GetLevel()
        {
            int total = GetHandlerByKey("TowerSpeed").Info.GetItemLevel() + GetHandlerByKey("TowerPower").Info.GetItemLevel();
            return Mathf.Max(0, total - 3);
        }

        public void BindingEntity(PlaneItem entity)
        {
            m_Entity = entity;
        }

        public PlaneItem GetEntity()
        {
            return m_Entity;
        }

        public void SetSkillState(SkillType skillType)
        {
            m_CurrentSkill = (int)skillType;
            EventSystem.S.Send(EventID.OnSkillStateChange, m_Entity);
        }

        /// <summary>
        /// Prestige: the slot is as a new one, its upgrades back to 0 and no current skill; the
        /// plane's slot is told to show that.
        /// </summary>
        public void ReLife()
        {
            m_Helper.ReLife();
            m_CurrentSkill = -1;
            EventSystem.S.Send(EventID.OnSkillStateChange, m_Entity);
            EventSystem.S.Send(EventID.OnPlaneLevelUp);
        }
    }
}
