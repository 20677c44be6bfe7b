/*
 * On enable, sets its single particle system's duration to the skill duration; other behavior
 * comes from SkillBase.
 */
using UnityEngine;

namespace SydaTia.Game
{
    public class Skill_TimeHole : SkillBase
    {
        [SerializeField]
        private ParticleSystem m_ParticleSystem;

        protected override void OnEnable()
        {
            base.OnEnable();
            var main = m_ParticleSystem.main;
            main.duration = m_DurationValue;
        }
    }
}
