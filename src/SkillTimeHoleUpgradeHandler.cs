/*
 * Time hole skill: slows enemies to 0.3 speed, sends the timer-skill event, plays its effect and
 * blocks release. After the duration it restores speed 1 and makes the skill releasable again.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class SkillTimeHoleUpgradeHandler : SkillUpgradeHandler
    {
        public override void ReleaseSkill(PlaneItem planeItem)
        {
            EventSystem.S.Send(EventID.OnEnemyMoveSpeedChange, 0.3f);
            EventSystem.S.Send(EventID.OnTimerSkillReleased);

            m_IsReleaseAble = false;
            EffectControl.S.PlayEffect(m_Data.effectName, false);

            Timer.S.Post2Really(v => {
                EventSystem.S.Send(EventID.OnEnemyMoveSpeedChange, 1f);
                m_IsReleaseAble = true;
            }, duration);
        }
    }
}
