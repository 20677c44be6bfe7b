/*
 * Call skill: tells listeners to open the small partner planes for the given plane. After the
 * skill's duration it sends the same event with false to close them.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class SkillCallUpgradeHandler : SkillUpgradeHandler
    {
        public override void ReleaseSkill(PlaneItem planeItem)
        {
            EventSystem.S.Send(EventID.OnOpenSmallPlanePartner, true, planeItem);
            Timer.S.Post2Really((v) =>
            {
                EventSystem.S.Send(EventID.OnOpenSmallPlanePartner, false, planeItem);
            }, duration);
        }
    }
}
