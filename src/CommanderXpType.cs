namespace SydaTia.Game
{
    /// <summary>
    /// What a commander XP gain was earned by (CommandMgr.AddCommanderXp).
    /// </summary>
    public enum CommanderXpType
    {
        KILLING_ENEMY_TIER_1,
        KILLING_ENEMY_TIER_2,
        KILLING_ENEMY_TIER_3,
        KILLING_ENEMY_TIER_4,
        KILLING_BOSS,
        PASSING_WAVE,
        EARNING_COINS,
        UPGRADING_TOWER,
        USING_SKILL,
        UPGRADING_SKILL,
        USING_PRESTIGE,
        FULLFILLING_MISSION_D1,
        FULLFILLING_MISSION_D2,
        FULLFILLING_MISSION_D3,
    }
}
