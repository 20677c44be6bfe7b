/*
 * A skill with no behavior beyond what SkillBase provides.
 */
using UnityEngine;

namespace SydaTia.Game
{
    public class Skill_Ice : SkillBase
    {

    }
}
