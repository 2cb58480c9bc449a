/*
 * Checks the upgrade panels and the ritual, which trades gold and buildings for mana stones. Soft
 * upgrades cost gold, ruby items cost hard coins, and elite upgrades cost mana stones. Tests give
 * coins through Currency, open panels with the toggles, and read prices, levels and incomes from
 * the screen and from each building's config. The reset gain is computed from lifetime gold less
 * the stones ever earned, and the ritual confirmation picks one of several layouts from that gain
 * and the stones held, which Expect checks one case at a time.
 */
using System;
using Example;
using Gameplay.Upgrades;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class UpgradeTests : GameTest
    {
        /// <summary>
        /// Config of the building or the tap mountain with the given id.
        /// </summary>
        static GeneratorConfig Config(string id) => GameController.get.generatorReferences[id].generator.config;

        static bool Interactable(string path) => Find(path).GetComponent<Button>().interactable;

        /// <summary>
        /// Closing and opening the panel rebuilds its rows so they show the current prices and
        /// state.
        /// </summary>
        static void Reopen(string toggle)
        {
            Click(toggle);
            Click(toggle);
        }

        [Fact]
        public void UpgradesPanelListsTheRowsAndTheTabsSwitchLists()
        {
            Start();
            Click("upgradesToggle");

            // With 0 coins the 121 tap upgrade is listed but its button is disabled.
            Assert.Equal("121.00", Text("softUpgradesList/content/TapUpgrade/price"));
            Assert.False(Interactable("TapUpgrade/buyButton"));
            // The SoftUpgrade rows are numbered by name: #9 exists and #10 does not, so there are
            // nine.
            Assert.NotNull(Game.Find("softUpgradesList/content/SoftUpgrade#9"));
            Assert.Null(Game.Find("SoftUpgrade#10"));
            Assert.Null(Game.Find("TimeWrap6"));
            // Coins added while the soft tab is hidden take effect after the tab is switched back.
            Currency.AddSoft(121);
            Click("hardUpgradesToggle");
            Assert.Null(Game.Find("SoftUpgrade"));
            foreach (var row in new[] { "GlobalIncomeUpgrade", "KillingMonstersIncomeUpgrade", "TimeWrap6", "TimeWrap12", "TimeWrap24", "TimeWrap72", "TimeWrap168", "SoftResetRewardUpgrade" })
            {
                // With no rubies every ruby item is disabled.
                Assert.False(Interactable("hardUpgradesList/content/" + row + "/buyButton"));
            }
            Click("softUpgradesToggle");
            Assert.Null(Game.Find("TimeWrap6"));
            Assert.True(Interactable("TapUpgrade/buyButton"));
            Click("hardUpgradesToggle");
            Assert.NotNull(Game.Find("TimeWrap6"));
        }

        [Fact]
        public void BuyingTheTapUpgradeRaisesTheMountainsLevelAndTapIncome()
        {
            Start();
            Currency.AddSoft(121);
            Click("upgradesToggle");

            Click("TapUpgrade/buyButton");

            // 121 coins buy exactly one level and leave none.
            Assert.Equal(0, Currency.softCoins);
            Assert.Equal(1, Config("TapGenerator").level);
            Game.Tap(Find("TapGenerator"));
            // At level 1 a tap gives 2 coins.
            Assert.Equal(2, Currency.softCoins);
        }

        [Fact]
        public void ABuildingsSoftUpgradeWaitsForItsRequirementThenCostsItsPriceAndRaisesIncome()
        {
            Start();
            Currency.AddSoft(100000);
            // 24 levels of Generator1 are one short of the upgrade's requirement.
            for (int i = 0; i < 24; i++)
            {
                GameController.get.BuyGenerator("Generator1");
            }
            Click("upgradesToggle");
            Assert.False(Interactable("SoftUpgrade/buyButton"));
            // Below the requirement the purchase does nothing and the level stays 0.
            GameController.get.BuyGeneratorSoftUpgrade("Generator1");
            Assert.Equal(0, Config("Generator1").softUpgradeLevel);

            // The 25th level meets the requirement.
            GameController.get.BuyGenerator("Generator1");
            Reopen("upgradesToggle");
            double coins = Currency.softCoins, perSecond = Currency.softCoinsPerSec;
            Assert.Equal("1645.95", Text("SoftUpgrade/price"));
            Click("SoftUpgrade/buyButton");

            Assert.Equal(1, Config("Generator1").softUpgradeLevel);
            Assert.Equal(coins - 1645.95, Currency.softCoins, 0.01);
            // The first soft upgrade triples the building's income.
            Assert.Equal(3 * perSecond, Currency.softCoinsPerSec, 0.01);
            Assert.Equal("1", Text("SoftUpgrade/level"));
        }

        [Fact]
        public void RubyItemsSpendTheirPriceAndGiveTheirEffect()
        {
            Start();
            Currency.AddSoft(10);
            GameController.get.BuyGenerator("Generator1");
            Currency.AddHard(1000);
            Click("upgradesToggle");
            Click("hardUpgradesToggle");

            Click("GlobalIncomeUpgrade/buyButton");
            // Global income costs 5 rubies and multiplies income by 1.05.
            Assert.Equal(995, Currency.hardCoins);
            Assert.Equal(1.05f, Currency.globalIncomeMultiplier, 4);

            Click("KillingMonstersIncomeUpgrade/buyButton");
            // 50 rubies set the killing-monsters boost to 5.
            Assert.Equal(945, Currency.hardCoins);
            Assert.Equal(5f, Currency.killingMonstersTimeBoost);

            double soft = Currency.softCoins;
            Click("TimeWrap6/buyButton");
            Assert.Equal(925, Currency.hardCoins);
            // TimeWrap6 costs 20 rubies and pays 6 × 3600 = 21600 seconds of Generator1 income at
            // once.
            Assert.Equal(soft + 6 * 3600 * Config("Generator1").GetIncomeAmount(), Currency.softCoins, 0.01);

            double gain = Currency.GetSoftResetOutput();
            Assert.True(gain > 0);
            Click("SoftResetRewardUpgrade/buyButton");
            // 400 rubies grant the current reset gain as mana stones.
            Assert.Equal(525, Currency.hardCoins);
            Assert.Equal(gain, Currency.eliteCoins, 6);
            // The ruby counter on screen updates after a short run.
            Game.Run(0.1f);
            Assert.Equal("525", Text("GameplayScreen/rubies"));
        }

        [Fact]
        public void ManaStonePanelShowsTheResetGainAndSellsEliteUpgrades()
        {
            Start();
            Currency.AddSoft(2000000);
            GameController.get.BuyGenerator("Generator1");
            Click("eliteUpgradesToggle");
            // 2,000,000 lifetime gold gives a gain of 2 stones.
            Assert.Equal("2", Text("eliteAfterReset"));
            Assert.NotNull(Game.Find("eliteUpgradesList/content/EliteUpgrade#9"));
            Assert.Null(Game.Find("EliteUpgrade#10"));
            Assert.False(Interactable("EliteUpgrade/buyButton"));

            Currency.AddElite(103);
            Reopen("eliteUpgradesToggle");
            // Adding 103 stones counts them as earned, which takes the shown gain down to 0.
            Assert.Equal("0", Text("eliteAfterReset"));
            Assert.False(Interactable("EliteUpgrade/buyButton#2"));
            double perSecond = Currency.softCoinsPerSec;
            Click("EliteUpgrade/buyButton");
            // The first elite upgrade costs 1 stone: 103 − 1 = 102.
            Assert.Equal(102, Currency.eliteCoins);
            Assert.Equal(1, Config("Generator1").eliteUpgradeLevel);
            Assert.True(Currency.softCoinsPerSec > perSecond);

            Assert.Equal("100", Text("GlobalEliteUpgrade/price"));
            Click("GlobalEliteUpgrade/buyButton");
            Assert.Equal(2, Currency.eliteCoins);
            // The global elite upgrade costs 100 stones: 102 − 100 = 2, and multiplies income by
            // 1.25.
            Assert.Equal(1.25f, Currency.globalIncomeMultiplier, 4);
        }

        [Fact]
        public void ActivatingTheRitualResetsGoldAndBuildingsAndAddsTheManaStonesShown()
        {
            Start();
            Click("softResetActivationButton");
            Assert.Equal("SoftResetConfirmationState", Game.CurrentState());
            // With no gain the confirmation only offers OK, which returns to gameplay.
            Click("SoftResetScreen/okButton");
            Assert.Equal("GameplayState", Game.CurrentState());
            Currency.AddSoft(200000000);
            GameController.get.BuyGenerator("Generator1");
            Assert.NotNull(Game.Find("Generator1/Building"));
            Currency.AddElite(1);

            Click("softResetActivationButton");
            double gain = Currency.GetSoftResetOutput();
            // The screen shows the gain rounded down.
            Assert.Equal(Math.Floor(gain).ToString(), Text("SoftResetScreen/eliteAmount"));
            Click("SoftResetScreen/activateButton");

            Assert.Equal("GameplayState", Game.CurrentState());
            Assert.NotNull(Game.Find("Canvas/SoftResetAnimation"));
            Assert.Equal(0, Currency.softCoins);
            // The stone held before plus the gain.
            Assert.Equal(1 + gain, Currency.eliteCoins, 6);
            Assert.Equal(0, Config("Generator1").level);
            Assert.Null(Game.Find("Generator1/Building"));
            // Right after the ritual the gain is 0.
            Assert.Equal(0, Currency.GetSoftResetOutput());
        }

        [Fact]
        public void ABuildingRebuiltAfterTheRitualPaysOncePerCycle()
        {
            Start();
            Currency.AddSoft(1000000);
            GameController.get.BuyGenerator("Generator1");
            // Running one second before the ritual starts a payout cycle on the old building.
            Game.Run(1f);
            Click("softResetActivationButton");
            Click("SoftResetScreen/activateButton");
            Currency.AddSoft(10);
            Click("buildingModeToggle");

            Click("Generator1/buyButton");
            // Half a second lets the rebuilt building start its cycle before the coins are read.
            Game.Run(0.5f);
            double soft = Currency.softCoins;
            Game.Run(1f);

            // Over one full second exactly one payout arrives.
            Assert.Equal(soft + Config("Generator1").GetIncomeAmount(), Currency.softCoins, 6);
        }

        [Fact]
        public void TheConfirmationPicksItsLayoutByTheGainAndTheStonesHeld()
        {
            Start();
            // No gold gives no gain: OK and the not-found text.
            Expect("okButton", "notFoundDescription");
            Currency.AddSoft(1000000);
            // 1,000,000 gold gives about 1.44, a small gain with the activate button.
            Expect("activateButton", "foundLessThan100Description");
            Currency.AddSoft(200000000);
            Expect("activateButton", "activateDescription");
            Currency.AddElite(60);
            // Holding 60 stones switches to the found-little text; after spending 50 the activate
            // text comes back, and 100 more stones bring back the not-found layout.
            Expect("activateButton", "foundLittleDescription");
            Currency.AddElite(-50);
            Expect("activateButton", "activateDescription");
            Currency.AddElite(100);
            Expect("okButton", "notFoundDescription");
        }

        [Fact]
        public void TheResetGainIsTheFormulaOfLifetimeGoldLessTheStonesEverEarned()
        {
            Start();
            Currency.AddSoft(100000);
            // 100,000 lifetime gold gives 0.2; 1,000,000 gives about 1.4394.
            Assert.Equal(0.2, Currency.GetSoftResetOutput(), 4);
            Currency.AddSoft(900000);
            Assert.Equal(1.4394, Currency.GetSoftResetOutput(), 3);
            Currency.AddElite(1);
            // A stone earned and then spent still counts as earned: 1.4394 − 1 = 0.4394.
            Currency.AddElite(-1);
            Assert.Equal(0.4394, Currency.GetSoftResetOutput(), 3);
            Currency.AddElite(1);
            // A second stone earned takes the gain below zero, and it reads as 0.
            Assert.Equal(0, Currency.GetSoftResetOutput());
        }

        // Opens the confirmation, checks that only the expected button and text of its layout
        // show, and closes it.
        static void Expect(string button, string description)
        {
            // Every description text the confirmation can show.
            var all = new[] { "foundDescription", "notFoundDescription", "activateDescription", "foundLittleDescription", "foundLessThan100Description", "requirementDescription" };
            Click("softResetActivationButton");
            Assert.NotNull(Game.Find("SoftResetScreen/" + description));
            // The not-yet button is present exactly when the expected button is activate.
            Assert.Equal(button == "okButton", Game.Find("SoftResetScreen/notYetButton") == null);
            Assert.NotNull(Game.Find("SoftResetScreen/" + button));
            int shown = Array.FindAll(all, d => Game.Find("SoftResetScreen/" + d) != null).Length;
            // Of the six texts, exactly two are on screen.
            Assert.Equal(2, shown);
            // Closing with OK or not-yet goes back to gameplay without the ritual.
            Click(button == "okButton" ? "SoftResetScreen/okButton" : "SoftResetScreen/notYetButton");
            Assert.Equal("GameplayState", Game.CurrentState());
        }
    }
}
