using DG.Tweening;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class SkillCallUpgradeHandler : SkillUpgradeHandler
    {
        /// <summary>
        /// Turns the side planes on for this plane and schedules turning them off after the level's
        /// duration.
        /// </summary>
        public override void ReleaseSkill(PlaneItem planeItem)
        {
            TSingleton<EventSystem>.S.Send(EventID.OnOpenSmallPlanePartner, true, planeItem);
            TMonoSingleton<Timer>.S.Post2Really((v) =>
            {
                TSingleton<EventSystem>.S.Send(EventID.OnOpenSmallPlanePartner, false, planeItem);
            }, duration);
        }
    }
}
