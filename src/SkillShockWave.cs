/*
 * On each attack, this skill damages every enemy found by a circle cast of radius m_Dis around the
 * object. Trigger contacts do nothing.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class SkillShockWave : SkillBase
    {
        [SerializeField]
        private float m_Dis;

        private void OnDrawGizmosSelected()
        {
            // Editor gizmo that draws the attack radius as a red line along the object's up
            // direction.
            Debug.DrawLine(transform.position, transform.position + transform.up * m_Dis, Color.red);
        }

        protected override void DoAttack()
        {
            // A zero direction makes the cast work as a static overlap test at the current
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
