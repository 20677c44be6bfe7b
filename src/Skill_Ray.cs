/*
 * A skill that does nothing on its attack tick and instead deals ten times its damage value to
 * each enemy entering its trigger collider.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class Skill_Ray : SkillBase
    {
        protected override void DoAttack() { }

        protected override bool IsEnableAttack()
        {
            return true;
        }

        protected override void OnTriggerEnter2D(Collider2D other)
        {
            EnermyBase enemy = other.GetComponent<EnermyBase>();
            if (enemy != null)
            {
                enemy.Hit(m_DamagerValue * 10);
            }
        }
    }
}
