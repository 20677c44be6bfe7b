/*
 * Speed-up skill: blocks further release and sends the level's effect value as the bullet speed
 * scale for the given plane. After the duration it sends 1 to restore the scale.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class SkillSpeedUpUpgradeHandler : SkillUpgradeHandler
    {
        public override void ReleaseSkill(PlaneItem planeItem)
        {
            m_IsReleaseAble = false;
            EventSystem.S.Send(EventID.OnBulletSpeedScale, m_EffectValue, planeItem);
            Timer.S.Post2Really((v) => {
                EventSystem.S.Send(EventID.OnBulletSpeedScale, 1f, planeItem);
            }, duration);
        }
    }
}
