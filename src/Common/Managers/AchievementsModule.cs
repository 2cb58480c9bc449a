using Common.Model;

namespace Common.Managers
{
    /// <summary>
    /// Reward and threshold of every achievement tier, keyed by the config's modelSettingsKey and
    /// the tier's index; the defaults are the tiers set on AchievementManager's configs.
    /// </summary>
    public class AchievementsModule : ModelModule
    {
        private string keyReward(string key, int index) { return "achievement.{0}.{1}.reward".Formatted(key, index); }
        private string keyNeededToUnlock(string key, int index) { return "achievement.{0}.{1}.needed.to.unlock".Formatted(key, index); }

        public override void FillModelDescription(ModelDescription descriptions)
        {
            foreach (var config in Manager.Get<AchievementManager>().configs)
            {
                for (int i = 0; i < config.list.Count; i++)
                {
                    descriptions.AddDescription(keyReward(config.modelSettingsKey, i), config.list[i].rewardAmount);
                    descriptions.AddDescription(keyNeededToUnlock(config.modelSettingsKey, i), (float)config.list[i].countToUnlock);
                }
            }
        }

        public override void OnModelDownloaded()
        {
            Manager.Get<AchievementManager>().InitFromModel();
        }

        public int GetAchievementReward(string key, int index) { return settings.GetInt(keyReward(key, index)); }

        /// <summary>
        /// Settings hold floats (7 digits); going through decimal rounds to those digits, so a
        /// threshold of 1e12 reads back as 1e12, not 999999995904.
        /// </summary>
        public double GetAchievementNeededToUnlock(string key, int index) { return (double)(decimal)settings.GetFloat(keyNeededToUnlock(key, index)); }
    }
}
