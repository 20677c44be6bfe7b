/*
 * Lightning skill: halts enemy movement with speed 0, blocks further release, plays its effect and
 * posts a timer that restores speed 1 after the skill's duration. Its value and price calculations
 * pass straight through to SkillUpgradeHandler's per-level table lookups.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class SkillLightningUpgradeHandler : SkillUpgradeHandler
    {
        public override void ReleaseSkill(PlaneItem planeItem)
        {
            EventSystem.S.Send(EventID.OnEnemyMoveSpeedChange,0f);

            m_IsReleaseAble = false;
            EffectControl.S.PlayEffect(m_Data.effectName, false);

            Timer.S.Post2Really(v => {
                EventSystem.S.Send(EventID.OnEnemyMoveSpeedChange, 1f);
            }, duration,1);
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
