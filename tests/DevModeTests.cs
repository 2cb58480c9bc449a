/*
 * Tests of the developer-mode buttons, the analytics events StatsManager records, and
 * LoadLevelState with its three start parameter kinds. The developer buttons are driven by clicks
 * and holds, and their effects are read through Currency and GameController.get. Events are
 * compared as the formatted strings StatsManager stores, such as "IAPShopOpened()". Stats and
 * Machine are looked up on each access, so they follow the current run.
 */
using System.Linq;
using Common.Managers;
using Example;
using Gameplay.Upgrades;
using States;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DevModeTests : GameTest
    {
        static StatsManager Stats => Manager.Get<StatsManager>();
        static StateMachineManager Machine => Manager.Get<StateMachineManager>();

        [Fact]
        public void TheDeveloperButtonsShowOnlyInDeveloperMode()
        {
            Start(developer: true);
            Assert.NotNull(Game.Find("DevMode/developerButtons"));

            // The inherited options are changed before Restart, so the reload runs without
            // developer mode.
            options.developer = false;
            Restart();
            Assert.Null(Game.Find("DevMode/developerButtons"));
        }

        [Fact]
        public void HoldingTheAddButtonsAddsWhileHeld()
        {
            Start(developer: true);

            // The holds run one after another. Each 0.5 s hold gives 15 grants of 10000 soft, 100
            // rubies, 100 mana stones or one mine level.
            Game.Hold(Find("addSoftButton"), 0.5f);
            Game.Hold(Find("addRubiesButton"), 0.5f);
            Game.Hold(Find("addManaStonesButton"), 0.5f);
            Game.Hold(Find("addMineLevelButton"), 0.5f);
            var soft = Currency.softCoins;
            Game.Run(1f);

            Assert.Equal(10000 * 15, soft);
            Assert.Equal(100 * 15, Currency.hardCoins);
            Assert.Equal(100 * 15, Currency.eliteCoins);
            Assert.Equal(15, GameController.get.mineShaftLevel);
            // After release, a further second adds nothing.
            Assert.Equal(soft, Currency.softCoins);
        }

        [Fact]
        public void TimeWrapAddsSixHoursOfIncome()
        {
            Start(developer: true);
            Currency.AddSoft(10);
            Click("buildingModeToggle");
            Click("Generator1/buyButton");
            // One level of Generator1, with its per-second income read from the config.
            var income = GameController.get.generatorReferences["Generator1"].generator.config.GetIncomeAmount();
            var before = Currency.softCoins;

            Click("timeWrap6hButton");

            // The 6-hour wrap pays 6 × 3600 × income, with one second's income of slack.
            Assert.InRange(Currency.softCoins - before, 6 * 3600 * income, 6 * 3600 * income + income);
        }

        [Fact]
        public void ResetAllProgressWipesTheSavedGame()
        {
            Start(developer: true);
            Game.Hold(Find("addSoftButton"), 0.1f);
            Game.Hold(Find("addRubiesButton"), 0.1f);
            Click("buildingModeToggle");
            Click("Generator1/buyButton");

            Click("resetAllProgressButton");
            // The reset wipes saved data, so after Restart currencies, levels and the coins label
            // are back to zero.
            Restart();

            Assert.Equal(0, Currency.softCoins);
            Assert.Equal(0, Currency.hardCoins);
            Assert.Equal(0, GameController.get.generatorReferences["Generator1"].generator.config.level);
            Assert.Equal("0.00", Text("softCoins"));
        }

        [Fact]
        public void AutoTapTapsTenTimesASecondAndItsLabelReadsOnOff()
        {
            Start(developer: true);

            Click("autoTapButton");
            Assert.Equal("Auto Tap ON", Text("autoTapButton/caption"));
            Game.Run(2f);
            var taps = GameController.get.tapsGeneratorCount;
            Click("autoTapButton");
            Game.Run(1f);

            // Two seconds of auto tap give 10 to 12 taps; after it is switched off, the count
            // stays frozen for the next second.
            Assert.InRange(taps, 10, 12);
            Assert.Equal(taps, GameController.get.tapsGeneratorCount);
            Assert.Equal("Auto Tap OFF", Text("autoTapButton/caption"));
        }

        [Fact]
        public void ABatchReportGoesEveryModelInterval()
        {
            // The report at settings arrival is dropped: the generators are set up later, when
            // gameplay starts (GameController.ReportBatchStats returns with none).
            Start();
            // The 12 taps and the single Generator1 purchase appear as the 12 and 1 near the end
            // of the batch.
            for (int i = 0; i < 12; i++)
            {
                Game.Tap(Find("TapGenerator"));
            }
            Click("buildingModeToggle");
            Click("Generator1/buyButton");
            Game.Run(60f);

            var batches = Stats.events.Where(e => e.StartsWith("ClickerPlayerBatch")).ToList();
            // Exactly one batch in the first 60 s and a second one by 120 s, so batches go every
            // 60 s here.
            Assert.Single(batches);
            Assert.StartsWith("ClickerPlayerBatch(1, 0, 0, 0, 0, 0, 0, 0, 0, ", batches[0]);
            Assert.EndsWith(", 0, 0, 12, 0, 1)", batches[0]);
            Game.Run(60f);
            Assert.Equal(2, Stats.events.Count(e => e.StartsWith("ClickerPlayerBatch")));
        }

        [Fact]
        public void PurchasesShopMoreGamesAndRewardedAdsSendTheirEvents()
        {
            Start(developer: true);
            // A short hold grants enough rubies for the TimeWrap6 hard upgrade, whose event
            // carries its id time.wrap.6.
            Game.Hold(Find("addRubiesButton"), 0.1f);
            Click("upgradesToggle");
            Click("hardUpgradesToggle");
            Click("TimeWrap6/buyButton");
            Click("hideUpgradesListButton");
            Click("addMoreCoinsButton");
            Click("ShopScreen/returnButton");
            Click("pauseButton");
            Click("PauseScreen/moreGamesButton");
            Click("PauseScreen/returnButton");
            EngineHost.PressKey(KeyCode.Alpha4);
            Game.Run(0.1f);
            Click("BoostPopup/boostButton");

            Assert.Contains("ClickerHardItemBought(time.wrap.6)", Stats.events);
            Assert.Contains("IAPShopOpened()", Stats.events);
            Assert.Contains("SeeOtherGamesClicked()", Stats.events);
            Assert.Contains("RewardedAdShown()", Stats.events);
        }

        [Fact]
        public void LoadLevelWithTheDefaultParameterLoadsTheSceneThenSetsTheState()
        {
            Start();
            // Loading "Extra" creates ExtraRoot.
            EngineHost.RegisterScene("Extra", () => new GameObject("ExtraRoot"));

            // The default parameter loads the scene at once, but the state switch waits for the
            // next frame.
            Machine.SetState<LoadLevelState>(new LoadLevelDefaultStartParameter { sceneToLoadName = "Extra", stateType = typeof(PauseState) });
            Assert.NotNull(Game.Find("ExtraRoot"));
            Assert.True(Machine.IsCurrentStateA<LoadLevelState>());
            Game.Run(0.1f);

            Assert.True(Machine.IsCurrentStateA<PauseState>());
        }

        [Fact]
        public void LoadLevelWithTheStateOnlyOrCustomParameter()
        {
            Start();
            // A state-only parameter loads no scene and switches to the given state after a frame.
            Machine.SetState<LoadLevelState>(new LoadLevelOnlyStateStartParameter { stateType = typeof(PauseState) });
            Game.Run(0.1f);
            Assert.True(Machine.IsCurrentStateA<PauseState>());

            bool started = false, loaded = false;
            int actions = 0;
            // The custom parameter calls startLoading on entry, runs onLoadAction once after
            // isLoaded turns true, and with no state type given the machine stays in
            // LoadLevelState.
            Machine.SetState<LoadLevelState>(new LoadLevelCustomStartParameter { startLoading = () => started = true, isLoaded = () => loaded, onLoadAction = () => actions++ });
            Game.Run(0.5f);
            Assert.True(started);
            Assert.Equal(0, actions);
            loaded = true;
            Game.Run(0.5f);
            Assert.Equal(1, actions);
            Assert.True(Machine.IsCurrentStateA<LoadLevelState>());
        }
    }
}
