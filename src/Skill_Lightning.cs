/*
 * Lightning skill: each attack hits every enemy caught by a circle cast of radius m_Dis centred on
 * the object, and trigger contacts are ignored.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class Skill_Lightning : SkillBase
    {
        [SerializeField]
        private float m_Dis;

        private void OnDrawGizmosSelected()
        {
            // Editor gizmo that shows the radius as a red line pointing along transform.up.
            Debug.DrawLine(transform.position, transform.position + transform.up * m_Dis, Color.red);
        }

        protected override void DoAttack()
        {
            // With Vector2.zero as the direction, the cast only tests overlap at the starting
            // position.
            RaycastHit2D[] results = Physics2D.CircleCastAll(transform.position, m_Dis, Vector2.zero);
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
