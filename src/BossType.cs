namespace SydaTia.Game
{
    /// <summary>
    /// The boss kinds; the boss table's keys are these names. NONE asks for the wave's own boss.
    /// </summary>
    public enum BossType
    {
        NONE,
        SIMPLE,
        ARMY,
        BOOM,
        CLONED,
        HEALED,
        CLONEDFAKE,
        BOMBSUB,
        HEALTHSUB,
    }
}
