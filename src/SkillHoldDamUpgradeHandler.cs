/*
 * Releasing this skill only blocks further release and plays the effect named in the skill's table
 * row.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class SkillHoldDamUpgradeHandler : SkillUpgradeHandler
    {
        public override void ReleaseSkill(PlaneItem planeItem)
        {
            m_IsReleaseAble = false;
            EffectControl.S.PlayEffect(m_Data.effectName, false);
        }
    }
}
