/*
 * Ice skill: stops enemies by sending a move speed of 0, blocks further release and plays its
 * effect, then restores speed 1 after the skill's duration. skillDuration returns the level's
 * effect value, which is separate from the duration that drives the timer.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class SkillIceUpgradeHandler : SkillUpgradeHandler
    {
        public float skillDuration
        {
            get
            {
                return m_EffectValue;
            }
        }

        public override void ReleaseSkill(PlaneItem planeItem)
        {
            EventSystem.S.Send(EventID.OnEnemyMoveSpeedChange, 0f);

            m_IsReleaseAble = false;
            EffectControl.S.PlayEffect(m_Data.effectName,false);
            Timer.S.Post2Really((v) => {
                EventSystem.S.Send(EventID.OnEnemyMoveSpeedChange, 1f);
            }, duration);
        }
    }
}
