namespace SydaTia.Game.Config
{
    /// <summary>
    /// The care-package kinds, as the care-package table's CareType column numbers them.
    /// </summary>
    public enum CarePackageType
    {
        CRITIC_TAP = 0,
        COINS = 1,
        BOOSTER = 2,
        EXPLOSION = 3,
        FREEZE = 4,
        FREELEVELUP = 5,
    }
}
