/*
 * Ray skill: asks TowerMgr to use the skill for the tower behind the given plane. It leaves the
 * release state unchanged, and value and price use the base per-level lookups.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class SkillRayUpgradeHandler : SkillUpgradeHandler
    {
        public override void ReleaseSkill(PlaneItem planeItem)
        {
            TowerMgr.S.UseSkillByTowerId(planeItem.towerData.m_Index);
        }

        protected override void CalculateValue()
        {
            base.CalculateValue();
        }

        protected override void CalculatePrice()
        {
            base.CalculatePrice();
        }
    }
}
