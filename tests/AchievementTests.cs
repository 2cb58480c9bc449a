/*
 * Tests of the achievement system, run through the GameTest helpers: taps, clicks, key presses and
 * timed runs. They check AchievementManager progress and unlocked tier counts, the popup and alert
 * icon, the achievements list with its claim buttons, persistence across Restart, and the reports
 * held by the SocialPlatformManager's social object. Each test starts its own game. Developer mode
 * exposes the add-currency buttons, which jump progress past several tiers in one step. Reports
 * are flattened into "key value" strings so a whole report sequence can be compared with one
 * array.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Managers;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class AchievementTests : GameTest
    {
        /// <summary>
        /// Looked up on every access rather than cached, so it always refers to the manager of the
        /// current run, including after Restart.
        /// </summary>
        static AchievementManager Achievements => Manager.Get<AchievementManager>();

        /// <summary>
        /// Progress is a double, so the integer expectations below are converted to double before
        /// comparison.
        /// </summary>
        static double Progress(AchievementType type) => Achievements.GetAchievementProgress(type);

        /// <summary>
        /// Each report pair becomes "key value"; key gpgs.achievement_taps_0 with value 100 gives
        /// "gpgs.achievement_taps_0 100", kept in the collection's order.
        /// </summary>
        static List<string> Reports => Manager.Get<SocialPlatformManager>().social.reports.Select(r => r.Key + " " + r.Value).ToList();

        /// <summary>
        /// Taps the TapGenerator object the given number of times; zero or a negative count taps
        /// nothing.
        /// </summary>
        static void TapMountain(int times)
        {
            for (int i = 0; i < times; i++)
            {
                Game.Tap(Find("TapGenerator"));
            }
        }

        [Fact]
        public void EveryCountedActionMovesItsAchievementsProgress()
        {
            // Developer mode is required for addSoftButton and addManaStonesButton.
            Start(developer: true);
            TapMountain(2);
            Click("addSoftButton");
            Click("addManaStonesButton");
            Click("buildingModeToggle");
            // Ten Generator1 purchases plus one Generator2 purchase give the 11 that
            // BoughtXGenerators expects, and owning both kinds gives BoughtAllGenerators 2.
            for (int i = 0; i < 10; i++)
            {
                Click("Generator1/buyButton");
            }
            Click("Generator2/buyButton");
            Click("buildingModeToggle");
            Click("eliteUpgradesToggle");
            Click("EliteUpgrade/buyButton");
            // The one-frame run lets the key press take effect before Golem is looked up and
            // tapped, which KilledMobs then counts once.
            EngineHost.PressKey(KeyCode.Alpha7);
            Game.Run(Game.FrameTime);
            Game.Tap(Find("Golem"));
            // Five seconds of play make TimeInGame positive and let income accrue on top of the
            // grant.
            Game.Run(5f);

            Assert.Equal(2, Progress(AchievementType.TapsAmount));
            Assert.True(Progress(AchievementType.SoftAmount) > 10002);
            // This type holds the current income rather than a running sum, so it equals
            // softCoinsPerSec exactly.
            Assert.Equal(Currency.softCoinsPerSec, Progress(AchievementType.SoftPerSecondAmount));
            Assert.True(Progress(AchievementType.TimeInGame) > 0);
            Assert.Equal(2, Progress(AchievementType.BoughtAllGenerators));
            // The tenth Generator1 purchase raises the mine level to 1, as BuildingTests shows,
            // and LevelGathered records that.
            Assert.Equal(1, Progress(AchievementType.LevelGathered));
            Assert.Equal(11, Progress(AchievementType.BoughtXGenerators));
            Assert.Equal(1, Progress(AchievementType.UpgradesAmount));
            Assert.Equal(1, Progress(AchievementType.KilledMobs));
        }

        [Fact]
        public void ReachingATierShowsThePopupAndTheAlertAndReportsIt()
        {
            Start();
            // Nine taps stay below the first taps tier of 10, so neither the popup nor the alert
            // exists yet; the tenth tap crosses it.
            TapMountain(9);
            Assert.Null(Game.Find("AchievementPopup"));
            Assert.Null(Game.Find("achievementAlertIcon"));

            TapMountain(1);

            Assert.Equal("Tapper", Text("AchievementPopup/title"));
            Assert.Equal("!", Text("achievementsButton/achievementAlertIcon/mark"));
            // The crossed tier is reported exactly once, with value 100.
            Assert.Equal(new[] { "gpgs.achievement_taps_0 100" }, Reports);
        }

        [Fact]
        public void WithNoPopupAssignedTiersStillUnlockTogether()
        {
            Start(developer: true);
            // With no popup prefab, unlocking must still run; one grant is expected to unlock two
            // SoftAmount tiers with no popup object created.
            Achievements.achievementPopupPrefab = null;

            Click("addSoftButton");

            Assert.Equal(2, Achievements.GetUnlockedAchievementsOfType(AchievementType.SoftAmount));
            Assert.Null(Game.Find("AchievementPopup"));
        }

        [Fact]
        public void TheListShowsEachAchievementAndClaimGrantsTheUnlockedTiersRubies()
        {
            Start();
            TapMountain(10);
            // The closed list's buttons are out of a player's reach.
            Assert.Null(Game.Find("Achievement/claimButton"));

            Click("achievementsButton");

            // One row per achievement; opening the list also clears the alert raised by the tenth
            // tap.
            Assert.Equal(9, Find("achievementsList/content").transform.childCount);
            Assert.Null(Game.Find("achievementAlertIcon"));
            Assert.Equal("10/10", Text("Achievement/progress"));
            Assert.Equal("5", Text("Achievement/reward"));
            // The second row's tier is not reached, so its claim button is disabled; its progress
            // is printed with two decimals, unlike the taps row.
            var second = Find("achievementsList/content").transform.GetChild(1);
            Assert.Equal("10.00/100", second.Find("progress").GetComponent<TMPro.TMP_Text>().text);
            Assert.False(second.Find("claimButton").GetComponent<Button>().interactable);
            Assert.Null(Game.Find("Achievement/starHolder1/star1"));
            // Claiming pays 5 rubies, fills the first star and moves the row to the next tier:
            // 10/100 with reward 10, not yet claimable.
            Click("Achievement/claimButton");
            Assert.Equal(5, Currency.hardCoins);
            Assert.NotNull(Find("Achievement/starHolder1/star1"));
            Assert.Equal("10/100", Text("Achievement/progress"));
            Assert.Equal("10", Text("Achievement/reward"));
            Assert.False(Find("Achievement/claimButton").GetComponent<Button>().interactable);
            Click("hideAchievementsListButton");
            // Hiding the list removes its rows from what the scene shows.
            Assert.DoesNotContain("Achievement/progress", Game.Show());
        }

        [Fact]
        public void ProgressAndClaimsComeBackAfterARestart()
        {
            Start();
            TapMountain(10);
            Click("achievementsButton");
            Click("Achievement/claimButton");

            // Restart reloads from saved data; configs[0].list[0], the first taps tier, keeps its
            // progress, unlock and claim flags.
            Restart();

            Assert.Equal(10, Progress(AchievementType.TapsAmount));
            Assert.True(Achievements.configs[0].list[0].isUnlocked);
            Assert.True(Achievements.configs[0].list[0].isClaimed);
        }

        [Fact]
        public void AReporterForwardsItsIdsToTheManager()
        {
            Start();
            // The reporter sits on the AchievementManager object; only ids the manager recognises
            // are reported, so "unknown" produces no report.
            var reporter = Find("AchievementManager").AddComponent<AchievementReporter>();
            reporter.configs = new[]
            {
                new AchievementReporter.AchievementConfig { commonAchievementID = "achievement.golems.2" },
                new AchievementReporter.AchievementConfig { commonAchievementID = "unknown" }
            };

            reporter.Report();

            Assert.Equal(new[] { "gpgs.achievement_golems_2 100" }, Reports);
        }

        [Fact]
        public void TiersUnlockTogetherProgressClampsAtCompletionAndSetEventMayLowerIt()
        {
            Start(developer: true);

            Click("addSoftButton");
            // A single grant reports both soft tiers, in tier order.
            Assert.Equal(new[] { "gpgs.achievement_soft_0 100", "gpgs.achievement_soft_1 100" }, Reports);
            Assert.Equal(2, Achievements.GetUnlockedAchievementsOfType(AchievementType.SoftAmount));

            // RegisterEvent adds: 150 kills pass three tiers. One more kill gives a total of 151,
            // yet progress reads 100, clamped at completion.
            Achievements.RegisterEvent(AchievementType.KilledMobs, 150);
            Assert.Equal(3, Achievements.GetUnlockedAchievementsOfType(AchievementType.KilledMobs));
            Achievements.RegisterEvent(AchievementType.KilledMobs, 1);
            Assert.Equal(100, Progress(AchievementType.KilledMobs));

            // SetEvent replaces rather than adds, so 50 followed by 5 leaves progress at 5, and
            // one SoftPerSecondAmount tier still counts as unlocked.
            Achievements.SetEvent(AchievementType.SoftPerSecondAmount, 50);
            Achievements.SetEvent(AchievementType.SoftPerSecondAmount, 5);
            Assert.Equal(5, Progress(AchievementType.SoftPerSecondAmount));
            Assert.Equal(1, Achievements.GetUnlockedAchievementsOfType(AchievementType.SoftPerSecondAmount));
        }
    }
}
