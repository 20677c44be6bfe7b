namespace SydaTia.Game
{
    /// <summary>
    /// The game's panels, as UIDataModule registers them. They start at 1000, apart from the
    /// framework's own panel ids.
    /// </summary>
    public enum UIID
    {
        LogoPanel = 1000,
        GamingPanel,
        WaveAnimPanel,
        PrestigePanel,
        SettingPanel,
        GiftPanel,
        BoostPanel,
        ContinuePanel,
        SkillUpgradePanel,
        OfflineRewardPanel,
        SpeedUpPanel,
        FreeForceSkillPanel,
        RangTipsPanel,
        CoinsBankPanel,
        GuideWordsPanel,
        WorldUIPanel,
        LoadingPanel,
        RatePanel,
    }
}
