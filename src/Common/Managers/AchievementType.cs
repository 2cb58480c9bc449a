namespace Common.Managers
{
    /// <summary>
    /// What an achievement counts; AchievementManager keeps one progress value per type.
    /// </summary>
    public enum AchievementType
    {
        SoftAmount,
        SoftPerSecondAmount,
        TimeInGame,
        BoughtAllGenerators,
        LevelGathered,
        BoughtXGenerators,
        UpgradesAmount,
        KilledMobs,
        TapsAmount
    }
}
