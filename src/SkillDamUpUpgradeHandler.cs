/*
 * Damage-up skill: broadcasts the level's effect value as the damage rate for the given plane,
 * then resets that rate to 1 after the skill's duration.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class SkillDamUpUpgradeHandler : SkillUpgradeHandler
    {
        public override void ReleaseSkill(PlaneItem planeItem)
        {
            EventSystem.S.Send(EventID.OnDamageRateChange, m_EffectValue, planeItem);

            Timer.S.Post2Really((v) => {
                EventSystem.S.Send(EventID.OnDamageRateChange, 1f, planeItem);
            }, duration);
        }
    }
}
