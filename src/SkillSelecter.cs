/*
 * Stores only inspector-serialized duration, attack spacing and damage values, with no behavior of
 * its own.
 */
using UnityEngine;

namespace SydaTia.Game
{
    public class SkillSelecter : MonoBehaviour
    {
        [SerializeField]
        private float m_Duration;
        [SerializeField]
        private float m_AttackSpace;
        [SerializeField]
        private float m_DamageValue;
    }
}
