/*
 * Tracks a running progress number for each achievement type and unlocks the achievements of that
 * type whose thresholds it reaches. Init builds the lists from the serialized configs, reads
 * stored progress and claimed flags from PlayerPrefs, and unlocks whatever the stored progress
 * already covers. InitFromModel needs Init to have run first; it then overwrites rewards,
 * thresholds and ids from the model. RegisterEvent and SetEvent change progress, then
 * ParseAchievements marks newly reached achievements unlocked, reports them to the social platform
 * and raises AchievementUnlocked, which shows a popup. Progress is written back on pause and on
 * quit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Managers;
using Gameplay;
using Gameplay.Achievements;
using UI.Achievements;
using UnityEngine;

namespace Common.Managers
{
    public class AchievementManager : Manager
    {
        [Header("CommonID - id used in classes")]
        [Header("AchievementID - achievement variable name from GPGS Constants")]
        public GPGSAchievementSetting[] gpgsAchievementsSettings;

        public AchievementPopup achievementPopupPrefab;
        private AchievementPopup _achievementPopupInstance;

        /// <summary>
        /// Maps commonId to achievementId from gpgsAchievementsSettings. Report looks ids up here,
        /// so a commonId must equal the id InitFromModel builds from settingsKey and index, or that
        /// achievement is never reported.
        /// </summary>
        public Dictionary<string, string> gpgsAchievementsDict = new Dictionary<string, string>();

        /// <summary>
        /// Each list is the same List instance as its config's list, so flags set through this
        /// dictionary are also seen through configs.
        /// </summary>
        public Dictionary<AchievementType, List<Achievement>> achievements;

        /// <summary>
        /// Current progress for each type; IsAchievementCompleted clamps it to the last threshold
        /// once the type is completed.
        /// </summary>
        public Dictionary<AchievementType, double> achievementsKeeper;

        public List<AchievementsList> configs = new List<AchievementsList>();

        private ModelManager _modelManager;

        public event EventHandler<AchievementEventArg> AchievementUnlocked;

        AchievementPopup achievementPopupInstance
        {
            // Created on first use under the CanvasManager canvas and stays null when no prefab is
            // set. Unity's == null also holds for a destroyed object, so a destroyed popup is
            // created again.
            get { 
                if (_achievementPopupInstance == null && achievementPopupPrefab != null){
                     _achievementPopupInstance = (GameObject.Instantiate(achievementPopupPrefab.gameObject, Manager.Get<CanvasManager>().canvas.transform, false)).GetComponent<AchievementPopup>();
                }
                return _achievementPopupInstance;
            }
        }

        void RaiseAchievementUnlocked(Achievement a)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null reference.
            var handler = AchievementUnlocked;
            handler?.Invoke(this, new AchievementEventArg(a));
        }

        public override void Init()
        {
            achievementsKeeper = new Dictionary<AchievementType, double>();
            achievements = new Dictionary<AchievementType, List<Achievement>>();
            _modelManager = Manager.Get<ModelManager>();
            {
                foreach (var config in configs)
                {
                    foreach (var a in config.list)
                    {
                        a.icon = config.achivementIcon;
                        a.titleTranslationKey = config.titleTranslationKey;
                        a.titleTranslationDefaultText = config.titleTranslationDefaultText;
                        a.descriptionTranslationKey = config.descriptionTranslationKey;
                        a.descriptionTranslationDefaultText = config.descriptionTranslationDefaultText;
                    }

                    // Dictionary.Add throws if two configs share an achievementType.
                    achievements.Add(config.achievementType, config.list);
                    // Missing stored progress defaults to 0.
                    var progress = PlayerPrefs.GetString("{0}.progress".Formatted(config.achievementType), 0.ToString()).ToDouble();
                    achievementsKeeper.Add(config.achievementType, progress);
                    // Unlocks here run before the popup handler below is attached, so achievements
                    // already reached by stored progress raise the event without a popup. They
                    // also use the serialized thresholds, because InitFromModel has not yet
                    // replaced them.
                    ParseAchievements(config.achievementType);
                }
            }

            AchievementUnlocked += (sender, e) =>
                                   {
                                       achievementPopupInstance?.Show(e.achievement);
                                   };

            // Add throws on a duplicate commonId.
            foreach (GPGSAchievementSetting s in gpgsAchievementsSettings)
                gpgsAchievementsDict.Add(s.commonId, s.achievementId);
            LoadAchievements();
        }

        public void InitFromModel()
        {
            foreach (var config in configs)
            {
                var index = 0;
                var settingsKey = config.modelSettingsKey;
                // index is the achievement's position in its list, the same index LoadAchievements
                // uses in the claimed flag key.
                foreach (var a in achievements[config.achievementType])
                {
                    a.rewardAmount = _modelManager.achievementsModule.GetAchievementReward(settingsKey, index);
                    a.countToUnlock = _modelManager.achievementsModule.GetAchievementNeededToUnlock(settingsKey, index);
                    a.gpgsAchievementId = "{0}.{1}".Formatted(settingsKey, index);
                    index++;
                }
            }
        }

        public void RegisterEvent(AchievementType type, double amount = 1)
        {
            if (!achievementsKeeper.ContainsKey(type)) return;
            // The completion check runs before the change, so one call can carry progress past the
            // last threshold. For example, with threshold 100, progress 99 and amount 5 the result
            // is 104, and the next call clamps it to 100 and returns.
            if (IsAchievementCompleted(type)) return;

            achievementsKeeper[type] += amount;
            ParseAchievements(type);
        }

        public void SetEvent(AchievementType type, double amount)
        {
            if (!achievementsKeeper.ContainsKey(type)) return;
            if (IsAchievementCompleted(type)) return;

            // Replaces progress instead of adding to it and can lower it; achievements already
            // unlocked stay unlocked.
            achievementsKeeper[type] = amount;
            ParseAchievements(type);
        }

        bool IsAchievementCompleted(AchievementType type)
        {
            // Completion is judged by the last entry, so a list must be non-empty with its largest
            // threshold last; an empty list throws.
            var list = achievements[type];
            if (achievementsKeeper[type] < list[list.Count - 1].countToUnlock) { return false;}
            // Clamping happens here as a side effect of the check.
            achievementsKeeper[type] = list[list.Count - 1].countToUnlock;
            return true;
        }

        void ParseAchievements(AchievementType type)
        {
            // Dictionary keys are unique, so this yields at most one list.
            var achievementsOfCurrentType = achievements.Where(a => a.Key == type);
            foreach (var pair in achievementsOfCurrentType)
            {
                var list = pair.Value;
                var achToUnlock = list.Where(a => !a.isUnlocked);
                foreach (var a in achToUnlock)
                {
                    // Every locked achievement whose threshold is reached unlocks, in list order,
                    // so one large jump can unlock several, each reported and raised separately.
                    if (achievementsKeeper[type] < a.countToUnlock) continue;

                    a.isUnlocked = true;
                    Report(a.gpgsAchievementId);
                    RaiseAchievementUnlocked(a);
                }
            }
        }

        public Achievement GetAchievementOfType(AchievementType type)
        {
            // Returns the first locked achievement in list order, or null when all are unlocked or
            // the type has no list.
            return achievements.Where(a => a.Key == type).SelectMany(kvp => kvp.Value.Where(a => !a.isUnlocked)).FirstOrDefault();
        }

        public int GetUnlockedAchievementsOfType(AchievementType type)
        {
            return achievements.Where(a => a.Key == type).SelectMany(kvp => kvp.Value.Where(a => a.isUnlocked == true)).Count();
        }

        public double GetAchievementProgress(AchievementType type)
        {
            // Throws KeyNotFoundException for a type that has no config.
            return achievementsKeeper[type];
        }

        public void Report(string id)
        {
            // Ids with no gpgsAchievementsSettings entry are skipped silently; a matching id is
            // reported as fully complete.
            if (id.IsNullOrEmpty()) return;
            if (!gpgsAchievementsDict.ContainsKey(id)) return;
            Manager.Get<SocialPlatformManager>().social.ReportProgress(Singleton<GooglePlayConstants>.get.GetIDFor(gpgsAchievementsDict[id]), 100.0);
        }

        void LoadAchievements()
        {
            foreach (var config in configs)
            {
                var index = 0;
                foreach (var a in config.list)
                {
                    // A missing key defaults to not claimed.
                    a.isClaimed = PlayerPrefs.GetString("{0}.{1}.isClaimed".Formatted(config.modelSettingsKey, index), false.ToString()).ToBool();
                    index++;
                }
            }
        }

        void SavePrefs()
        {
            // Only progress is written here, under the same keys Init reads.
            foreach (var pair in achievementsKeeper)
            {
                PlayerPrefs.SetString("{0}.progress".Formatted(pair.Key), pair.Value.ToString());
            }
        }

        void OnApplicationPause(bool paused)
        {
            // Unity passes true when the app goes to the background, so progress is saved then as
            // well as on quit.
            if (paused)
                SavePrefs();
        }

        void OnApplicationQuit()
        {
            SavePrefs();
        }

        [Serializable]
        public struct GPGSAchievementSetting
        {
            public string description;
            public string achievementId;
            public string commonId;
        }
    }
}
