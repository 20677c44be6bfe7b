/*
 * Reload skill: blocks further release and sends the reload event with the plane, for listeners to
 * act on.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class SkillReloadUpgradeHandler : SkillUpgradeHandler
    {
        public override void ReleaseSkill(PlaneItem planeItem)
        {
            m_IsReleaseAble = false;
            EventSystem.S.Send(EventID.OnReloadSkillUsed, planeItem);
        }
    }

}
