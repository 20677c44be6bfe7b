/*
 * On enable, hands its damage value to each trap. On every attack, it updates each trap and lets
 * traps deal damage only on frames divisible by 5.
 */
using UnityEngine;

namespace SydaTia.Game
{
    public class Skill_Trap : SkillBase
    {
        [SerializeField]
        private Trap[] m_Traps;

        protected override void OnEnable()
        {
            base.OnEnable();
            foreach (var item in m_Traps)
            {
                item.damager = m_DamagerValue;
            }
        }

        protected override void DoAttack()
        {
            foreach (var item in m_Traps)
            {
                item.OnUpdate();
                // For example, frames 10 and 15 arm the traps, while frames 11 to 14 disarm them.
                item.isHit = frameCount % 5 == 0;
            }
        }

        protected override bool IsEnableAttack()
        {
            return true;
        }

        protected override void OnTriggerEnter2D(Collider2D other) { }
    }
}
