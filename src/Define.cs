namespace SydaTia.Game
{
    /// <summary>
    /// The game's fixed numbers.
    /// </summary>
    public static class Define
    {
        /// <summary>Enemy scale by tier (0 smallest), equal to the enemy table's sizes.</summary>
        public static readonly float[] ENERMY_SIZE = { 0.5f, 0.7f, 0.9f, 1.1f };

        /// <summary>Offsets that a flying coin bursts out to, in x and in y.</summary>
        public static readonly float[] OFFECT_POS = { -0.6f, -0.3f, 0f, 0.3f, 0.6f };

        /// <summary>Heights of the cloud rows.</summary>
        public static readonly float[] CLOUD_POS = { 2f, 3.5f, 5f };

        /// <summary>The bosses in the order that the boss waves bring them.</summary>
        public static readonly BossType[] BOSS_ORDER = { BossType.SIMPLE, BossType.ARMY, BossType.BOOM, BossType.CLONED, BossType.HEALED };

        /// <summary>How many smaller enemies a larger one stands for on screen.</summary>
        public static readonly int[] ShapeOnScreenRatio = { 1, 1, 1 };
    }
}
