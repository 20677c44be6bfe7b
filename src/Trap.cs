/*
 * A trap that pulls nearby objects on each OnUpdate and, while isHit is set, damages enemies
 * staying in its trigger by damager.
 */
using UnityEngine;

namespace SydaTia.Game
{
    public class Trap : MonoBehaviour
    {
        public float damager { get; set; }

        public bool isHit;

        public void OnUpdate()
        {
            var results = Physics2D.CircleCastAll(transform.position, 3, Vector2.zero);
            foreach (var item in results)
            {
                Vector3 itemPos = item.transform.position;
                Vector3 trapPos = transform.position;
                // The Lerp factor is the item's distance from the trap, clamped to 0..1, so items
                // 1 or more units away stay put and closer ones move toward the trap.
                item.transform.position = Vector3.Lerp(trapPos, itemPos, Vector3.Distance(itemPos, trapPos));
            }
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            EnermyBase enemy = other.GetComponent<EnermyBase>();
            if (enemy != null && isHit)
            {
                enemy.Hit(damager);
            }
        }
    }
}
