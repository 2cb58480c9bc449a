using System;
using System.Collections.Generic;
using System.Linq;
using Common.Managers;
using UnityEngine;

namespace Gameplay.Achievements
{
    /// <summary>
    /// One achievement: its tiers in unlock order, plus the icon and texts AchievementManager
    /// copies onto each tier.
    /// </summary>
    [Serializable]
    public class AchievementsList
    {
        public AchievementType achievementType;
        public List<Achievement> list = new List<Achievement>();
        public Sprite achivementIcon;
        public string titleTranslationKey;
        public string titleTranslationDefaultText;
        public string descriptionTranslationKey;
        public string descriptionTranslationDefaultText;
        public string modelSettingsKey;

        /// <summary>
        /// The first tier not claimed yet; the last tier once all are claimed.
        /// </summary>
        public Achievement GetCurrentAchievement()
        {
            return list.FirstOrDefault(a => !a.isClaimed) ?? list[list.Count - 1];
        }

        /// <summary>
        /// Saved at once under the key AchievementManager.LoadAchievements reads.
        /// </summary>
        public void ClaimAchievement(Achievement achievement)
        {
            achievement.isClaimed = true;
            PlayerPrefs.SetString("{0}.{1}.isClaimed".Formatted(modelSettingsKey, list.IndexOf(achievement)), true.ToString());
        }
    }
}
