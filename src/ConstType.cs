namespace SydaTia.Game
{
    /// <summary>
    /// Keys of the const table (its Key column holds these names).
    /// </summary>
    public enum ConstType
    {
        /// <summary>Sound of every button click.</summary>
        SOUND_DEFAULT_BUTTON,
        /// <summary>Sound of a cancel.</summary>
        SOUND_CANCEL,
        /// <summary>Gifts a day.</summary>
        DAILY_GIFT_COUNT,
        /// <summary>Share of the coins that enemies pay put in the coins bank.</summary>
        BANK_COINS_RATE,
        /// <summary>Commander XP between two free level-up packages.</summary>
        FREE_LEVELUP_XP,
        /// <summary>Seconds that one speed-up adds.</summary>
        SPEEDUP_TIME,
    }
}
