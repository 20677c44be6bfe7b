/*
 * Force skill: sends the force event, blocks further release and plays the skill's effect with the
 * second flag set to true.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class SkillForceUpgradeHandler : SkillUpgradeHandler
    {
        public override void ReleaseSkill(PlaneItem planeItem)
        {
            EventSystem.S.Send(EventID.OnForceInfluence);

            m_IsReleaseAble = false;
            EffectControl.S.PlayEffect(m_Data.effectName,true);
        }
    }
}
