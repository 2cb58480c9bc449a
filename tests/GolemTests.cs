/*
 * Drives the game through the shared GameTest helpers to check golem groups: when they spawn from
 * the caves, how many may be active, how they block a building's output, what tapping one pays,
 * and how they come back after time away. StartWithBuildings is the common setup; tests then
 * advance time with Game.Run and read state through Active, Generator1Blocked and Destination.
 * Pressing Alpha7 adds one golem; the walking-golem test sees Active drop to one after the second
 * of two presses is tapped. Each test depends on the building purchases happening before time
 * runs.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Managers;
using Example;
using Gameplay.Intruders;
using Gameplay.Upgrades;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GolemTests : GameTest
    {
        /// <summary>
        /// Live list of golems the intruders controller counts as active; a killed golem leaves it
        /// at once.
        /// </summary>
        static List<IntruderLogic> Active => GameController.get.intrudersController.activeIntruders;

        /// <summary>
        /// True while an intruder holds Generator1; the output and ritual tests read it.
        /// </summary>
        static bool Generator1Blocked => GameController.get.generatorReferences["Generator1"].generator.config.blockedOutputByIntruder;

        /// <summary>
        /// World position a golem walks to for the given building; spawn and offline tests compare
        /// golem positions against it.
        /// </summary>
        static Vector3 Destination(string building) => GameController.get.generatorReferences[building].visualizationConfig.generatorPositionHolder.intruderDestinationTransform.position;

        // Developer mode gives the coins; the first buildings are bought in order.
        void StartWithBuildings(int count, bool tutorial = false)
        {
            // A fixed seed makes the random choices (destination building, reward kind) repeat
            // from run to run.
            UnityEngine.Random.InitState(7);
            Start(tutorial, developer: true);
            Click("addSoftButton");
            // Buy buttons are pressed only with building mode on, and it is switched off again
            // after the purchases.
            Click("buildingModeToggle");
            for (int k = 1; k <= count; k++)
            {
                // Buttons are named Generator1, Generator2, …, so count 2 buys the first two
                // buildings.
                Click("Generator" + k + "/buyButton");
            }
            Click("buildingModeToggle");
        }

        [Fact]
        public void OnAFirstRunAGroupLeavesACaveForABoughtBuildingAndTheGolemTutorialShows()
        {
            // Every other tutorial group done, so only the golem one is left to ask for.
            var done = new[] { "gameplay", "first.building", "upgrades", "soft.reset", "achievement" }.Select(g => $"\"tutorial.{g}.steps.completed\":\"true\"");
            // The prefs file is written before Start so the game loads it as saved progress on
            // launch.
            System.IO.File.WriteAllText(prefsPath, "{\"strings\":{" + string.Join(",", done) + "}}");
            StartWithBuildings(2, tutorial: true);
            float waited = 0;
            // Stepping one frame at a time stops on the first frame a group appears, so waited
            // measures the spawn delay to within one frame; the 12 s bound ends the loop if none
            // comes.
            for (; Active.Count == 0 && waited < 12; waited += Game.FrameTime)
            {
                Game.Run(Game.FrameTime);
            }

            Assert.InRange(waited, 8f, 10f);
            // One group is five golems.
            Assert.Equal(5, Active.Count);
            var destination = Active[0].GetComponent<NavMeshAgent>().destination;
            // All golems in the group share one destination, chosen between the two bought
            // buildings.
            Assert.Contains(destination, new[] { Destination("Generator1"), Destination("Generator2") });
            foreach (var golem in Active)
            {
                Assert.Equal(destination, golem.GetComponent<NavMeshAgent>().destination);
                // Each golem starts within 0.2 units of one of the cave transforms.
                Assert.Contains(GameController.get.caveTransforms, cave => Vector3.Distance(cave.position, golem.transform.position) < 0.2f);
            }
            // The tutorial panel needs a short run before its text is on screen.
            Game.Run(0.2f);
            Assert.Contains("golden golems", Text("TutorialMask/InfoPanel/text"));
        }

        [Fact]
        public void GroupsComeEveryOnlineSpawnTimeWhileUnderTheCapOfHalfTheBuildings()
        {
            // Four buildings cap the count at two groups, ten golems.
            StartWithBuildings(4);
            Game.Run(10.5f);
            // The first group is out by 10.5 s.
            Assert.Equal(5, Active.Count);

            // Another 60 s adds the second group; the next 60 s adds nothing because the cap is
            // reached.
            Game.Run(60f);
            Assert.Equal(10, Active.Count);
            Game.Run(60f);
            Assert.Equal(10, Active.Count);
        }

        [Fact]
        public void AGolemAtItsBuildingBlocksThatBuildingsOutput()
        {
            StartWithBuildings(1);
            EngineHost.PressKey(KeyCode.Alpha7);
            // Eight seconds is enough for the golem to walk to Generator1.
            Game.Run(8f);

            Assert.True(Generator1Blocked);
            double coins = Currency.softCoins;
            // With the output blocked, three more seconds of play add no coins.
            Game.Run(3f);
            Assert.Equal(coins, Currency.softCoins);
        }

        [Fact]
        public void AGolemGoesToABoughtBuildingEvenWhenTheFirstIsNotBought()
        {
            Start(developer: true);
            Click("addSoftButton");
            Click("buildingModeToggle");
            // Only Generator2 is bought, so it is the only destination a golem can take.
            Click("Generator2/buyButton");
            EngineHost.PressKey(KeyCode.Alpha7);
            Game.Run(8f);

            Assert.True(GameController.get.generatorReferences["Generator2"].generator.config.blockedOutputByIntruder);
        }

        [Fact]
        public void TheRitualLeavesNoBlockOnABuildingItsGolemsWereHolding()
        {
            StartWithBuildings(1);
            EngineHost.PressKey(KeyCode.Alpha7);
            Game.Run(8f);
            Assert.True(Generator1Blocked);

            // The large sum makes the ritual available; the ten coins afterwards pay for
            // rebuilding Generator1.
            Currency.AddSoft(1000000);
            Click("softResetActivationButton");
            Click("SoftResetScreen/activateButton");
            Currency.AddSoft(10);
            Click("buildingModeToggle");
            Click("Generator1/buyButton");

            // The ritual removes the golems, and the rebuilt building comes back without the old
            // block.
            Assert.Empty(Active);
            Assert.False(Generator1Blocked);
        }

        [Fact]
        public void TappingAGolemKillsItUnblocksTheBuildingAndPaysForIt()
        {
            StartWithBuildings(1);
            EngineHost.PressKey(KeyCode.Alpha7);
            Game.Run(8f);
            var golem = Find("Golem");
            double coins = Currency.softCoins;

            // Reward for one building at income 1 per second with a 60 s boost: 1 × 60 = 60 coins.
            Game.Tap(golem);

            Assert.True(golem.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Die"));
            Assert.False(Generator1Blocked);
            Assert.Equal(coins + 60, Currency.softCoins);
            // The kill counts toward the KilledMobs achievement and toward the NPC tap counter.
            Assert.Equal(1, Manager.Get<AchievementManager>().GetAchievementProgress(AchievementType.KilledMobs));
            Assert.Equal(1, GameController.get.tapsNpcsCount);
            Assert.Empty(Active);
            // After the 1.1 s death the object is deactivated, not destroyed.
            Game.Run(1.1f);
            Assert.False(golem.activeSelf);
            // The next golem reuses the dead one's object, so only one instance exists.
            EngineHost.PressKey(KeyCode.Alpha7);
            Game.Run(Game.FrameTime);
            Assert.True(golem.activeSelf);
            Assert.Single(GameController.get.intrudersController.intrudersInstances);
        }

        [Fact]
        public void TappingAGolemStillWalkingLeavesTheBlockOfOneAtTheBuilding()
        {
            StartWithBuildings(1);
            EngineHost.PressKey(KeyCode.Alpha7);
            Game.Run(8f);
            // The second golem is spawned after the first has arrived, so it is still walking when
            // tapped.
            EngineHost.PressKey(KeyCode.Alpha7);
            Game.Run(Game.FrameTime);

            Game.Tap(Find("Golem#2"));

            Assert.Single(Active);
            // Killing the walker leaves the first golem's block on Generator1.
            Assert.True(Generator1Blocked);
        }

        [Fact]
        public void TheRewardIsIncomeTimesBoostSecondsOrByChanceRubies()
        {
            StartWithBuildings(2);
            Click("addMineLevelButton");
            Click("addMineLevelButton");
            for (int i = 0; i < 2; i++)
            {
                EngineHost.PressKey(KeyCode.Alpha7);
                Game.Run(Game.FrameTime);
            }

            // (1 + 4) income per second, + 1% per mine level, × (60 s + 2 mine levels × 5 s)
            Game.Tap(Find("Golem"));
            // Trace: 5 × 1.02 = 5.1 coins per second, × 70 s = 357.
            Assert.Equal("357.00", Text("ValueIndicator/value"));

            // Waiting lets the first golem's value indicator go before the second tap.
            Game.Run(2.5f);
            double hard = Currency.hardCoins;
            // This seed makes the next reward the ruby branch, worth 5 rubies.
            UnityEngine.Random.InitState(146);
            Game.Tap(Find("Golem"));
            Assert.Equal(hard + 5, Currency.hardCoins);
            Assert.Equal("5", Text("ValueIndicator/value"));
        }

        [Fact]
        public void AfterTimeAwayOneGroupPerOfflineSpawnTimeUpToTheCapWaitsAtTheBuildings()
        {
            StartWithBuildings(4);
            Game.Run(10.5f);
            EngineHost.Quit();
            // Three offline spawn times away; four buildings cap it at two groups.
            PlayerPrefs.SetInt("time.controller.quittimestamp", PlayerPrefs.GetInt("time.controller.quittimestamp") - 3 * 3600 - 60);
            PlayerPrefs.Save();
            // Starting again with the same options reloads the saved state and applies the offline
            // time.
            Game.Start(options);
            Game.Run(0.5f);

            // Ten golems means the group already out plus one offline group; the cap stops any
            // more.
            Assert.Equal(10, Active.Count);
            var buildings = Enumerable.Range(1, 4).Select(k => Destination("Generator" + k));
            foreach (var golem in Active)
            {
                // Offline golems are placed already at a building, within one unit of its
                // destination.
                Assert.Contains(buildings, b => Vector3.Distance(b, golem.transform.position) <= 1f);
            }
        }
    }
}
