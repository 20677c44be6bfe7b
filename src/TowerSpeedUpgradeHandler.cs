/*
 * Upgrade whose effect value is SpawnMgr's per-level attack speed, the seconds per shot that
 * TowerBase uses. Its price comes from the base rule, which sets 0.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class TowerSpeedUpgradeHandler : UpgradeHandler
    {
        public double effectValue
        {
            get
            {
                return m_EffectValue;
            }
        }

        protected double m_EffectValue;

        protected override void CalculateValue()
        {
            m_EffectValue = SpawnMgr.S.GetAttSpeedAppliedByMinSpeed(m_Info.GetItemLevel());
        }
    }
}
