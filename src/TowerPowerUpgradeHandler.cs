/*
 * Upgrade whose effect value is the attack damage SpawnMgr gives for the current level. Its price
 * comes from the base rule, which sets 0.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class TowerPowerUpgradeHandler : UpgradeHandler
    {
        public long effectValue {
            get {
                return m_EffectValue;
            }
        }

        protected long m_EffectValue;

        protected override void CalculateValue()
        {
            m_EffectValue = SpawnMgr.S.GetAttDamageAppliedByMinSpeed(m_Info.GetItemLevel());
        }
    }

}
