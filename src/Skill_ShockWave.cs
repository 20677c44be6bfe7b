/*
 * A skill that, on each attack, hits every enemy whose collider overlaps a fixed circle of radius
 * 3 around it.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class Skill_ShockWave : SkillBase
    {
        protected override void DoAttack()
        {
            // OverlapCircleAll returns colliders rather than hits, so the enemy component is read
            // directly from each collider.
            Collider2D[] results = Physics2D.OverlapCircleAll(transform.position, 3);
            for (int i = 0, max = results.Length; i < max; i++)
            {
                EnermyBase enemy = results[i].GetComponent<EnermyBase>();
                if (enemy != null)
                {
                    enemy.Hit(m_DamagerValue);
                }
            }
        }

        protected override bool IsEnableAttack()
        {
            return true;
        }

        protected override void OnTriggerEnter2D(Collider2D other) { }
    }
}
