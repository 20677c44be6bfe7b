namespace SydaTia.Game
{
    /// <summary>
    /// The plane skills, contiguous from <see cref="Skill_Ray"/> to <see cref="Max"/> (the loops
    /// walk that range). The upgrade table's Player rows are keyed by these names, and a plane's
    /// current skill is saved as the value (-1 for none).
    /// </summary>
    public enum SkillType
    {
        Skill_Ray = 0,
        Skill_Lightning,
        Skill_Ice,
        Skill_TimeHole,
        Skill_Trap,
        Skill_ShockWave,
        Skill_HoldDam,
        Skill_Force,
        Skill_Call,
        Skill_SpeedUp,
        Skill_DamUp,
        Skill_Reload,
        Max,
    }
}
