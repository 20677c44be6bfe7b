namespace SydaTia.Game
{
    /// <summary>
    /// The game's event keys for <see cref="Ixberex.EventSystem"/>. They start at 10000 so that
    /// they never collide with the framework's <see cref="Ixberex.EngineEventID"/>.
    /// </summary>
    public enum EventID
    {
        OnCoinsAdd = 10000,
        OnBankCoinsChange,
        OnWaveAdd,
        UpdateWaveHp,
        UpdateCommandLevel,
        UpdateRelifeDiamond,
        ReLife,
        UpdateGiftTime,
        OnGiftCountChange,
        UpdateBoostTime,
        UpdateSpeedUpTime,
        OnWarningTips,
        DestoryAllEnermy,
        UpdateBullectCount,
        UpdatePlaneRotation,
        UpdateSubPlaneRotation,
        OnPlaneLevelUp,
        FreeUpgradeTrigger,
        DisAbleGuideHand,
        OnRate,

        // Skills
        OnSkillStateChange,
        OnSkillUnlock,
        OnSkillReleased,
        OnSkillCoolDownUpdate,
        OnReloadSkillUsed,
        OnGuideUnlockSkillRay,
        OnBulletSpeedScale,
        OnDamageRateChange,
        OnOpenSmallPlanePartner,
        OnEnemyMoveSpeedChange,
        OnForceInfluence,
        OnTimerSkillReleased,

        // Care packages
        CareTypeCriticTap,
        CareTypeCoin,
        CareTypeBoost,
        CareTypeExplosion,
        CareTypeFreeze,
        CareTypeFreezeEnermy,

        // Bosses
        Bomb,
        GiveHp,

        // Guide, shop and tasks
        AddWord,
        ShowGuideLine,
        UnLockPicBtn,
        WheelChanceChanged,
        OnTaskAdd,
        OnItemPurchased,
        OnManagedBack,
    }
}
