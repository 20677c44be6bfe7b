/*
 * A skill that, on enable, sets each particle system's duration to the skill duration. On each
 * attack, it damages every enemy inside a 5 by 5 box centred on it.
 */
using System.Linq;
using UnityEngine;

namespace SydaTia.Game
{
    public class Skill_HoldDam : SkillBase
    {
        [SerializeField]
        private ParticleSystem[] m_ParticleSystem;

        protected override void OnEnable()
        {
            base.OnEnable();
            // MainModule is a struct that wraps the particle system, so setting duration on each
            // copy still changes the system itself.
            m_ParticleSystem.Select(c => c.main).ToList().ForEach(c => c.duration = m_DurationValue);
        }

        protected override void DoAttack()
        {
            RaycastHit2D[] results = Physics2D.BoxCastAll(transform.position, new Vector2(5, 5), 0, Vector2.zero);
            for (int i = 0, max = results.Length; i < max; i++)
            {
                EnermyBase enemy = results[i].transform.GetComponent<EnermyBase>();
                if (enemy)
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
