/*
 * Tests of generators bought in building mode. They cover price panels, buying and levels,
 * hold-to-buy, price and income rules, the per-building production bar with blocking and saving,
 * worker pooling, generator kinds added at runtime, colour controllers and the tap-to components.
 * State is read through GameController.get, whose generatorReferences hold each generator's
 * GeneratorConfig with its level, prices and upgrades. AddGenerator builds a config, prefab and
 * holder, registers them under a new id and buys the generator. This lets a test place generator
 * kinds that the scene does not contain.
 */
using System.Linq;
using Assets.Scripts.Gameplay.Workers;
using Common.Managers;
using Example;
using Gameplay.TapEvents;
using Gameplay.Upgrades;
using Gameplay.Upgrades.GeneratorVisualization;
using GameUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class BuildingTests : GameTest
    {
        static GameController Controller => GameController.get;

        static GeneratorConfig Config(string id) => Controller.generatorReferences[id].generator.config;

        /// <summary>Starts with the coins given and building mode on.</summary>
        void StartBuilding(double coins)
        {
            Start();
            Currency.AddSoft(coins);
            Click("buildingModeToggle");
        }

        [Fact]
        public void BuildingModeShowsEachNextLevelPriceInTheAffordableOrTheOtherPanel()
        {
            // With 10 coins, Generator1 at 10.00 is affordable and appears only in the available
            // panel; Generator2 at 80.00 appears only in the unavailable one.
            StartBuilding(10);

            Assert.Equal("10.00", Text("Generator1/available/price"));
            Assert.Null(Game.Find("Generator1/unavailable"));
            Assert.Equal("80.00", Text("Generator2/unavailable/price"));
            Assert.Null(Game.Find("Generator2/available"));
            Click("Generator1/buyButton");
            Click("buildingModeToggle");

            // Outside building mode, an owned generator shows its level and neither price panel;
            // an unowned one shows no production UI at all.
            Assert.Equal("1", Text("Generator1/production/level"));
            Assert.Null(Game.Find("Generator1/available"));
            Assert.Null(Game.Find("Generator1/unavailable"));
            Assert.Null(Game.Find("Generator2/GeneratorUI/production"));
            Assert.Null(Game.Find("Generator2/GeneratorUI/unavailable"));
        }

        [Fact]
        public void BuyingPaysThePriceRaisesTheLevelAndSpawnsTheBuildingOnce()
        {
            StartBuilding(25);
            var achievements = Manager.Get<AchievementManager>();

            // The two purchases cost 10 and then 11.5 (10 × 1.15), leaving 3.5.
            Click("Generator1/buyButton");
            Click("Generator1/buyButton");

            Assert.Equal(25 - 10 - 11.5, Currency.softCoins, 3);
            Assert.Equal(2, Config("Generator1").level);
            Assert.Equal("2", Text("Generator1/unavailable/level"));
            // Level 2 still has one building visual: it is spawned only on the first purchase.
            Assert.Single(Find("Generator1").GetComponentsInChildren<BuildingGeneratorVisualization>());
            Assert.Equal(1, achievements.GetAchievementProgress(AchievementType.BoughtAllGenerators));
            // Two levels at 1 per level give 2.00/s.
            Assert.Equal("2.00/s", Text("perSecond"));
            // Too few coins: nothing is bought.
            Controller.BuyGenerator("Generator1");
            // The next price would be 13.225 (10 × 1.15²), above the 3.5 held, so the call changes
            // neither level nor coins.
            Assert.Equal(2, Config("Generator1").level);
            Assert.Equal(3.5, Currency.softCoins, 3);
        }

        [Fact]
        public void HoldingTheBuyButtonBuysAgainAfterTheWaitTheCurveGives()
        {
            StartBuilding(10000);

            // The curve waits 0.5 s after the first purchase, then 0.4 s less per 30 purchases.
            Game.Hold(Find("Generator1/buyButton"), 3f);

            // A 0.5 s wait between purchases over the 3 s hold gives purchases at 0, 0.5, … 3.0 s:
            // seven levels. Releasing the button stops buying, so another second leaves the level
            // at 7.
            Assert.Equal(7, Config("Generator1").level);
            Game.Run(1f);
            Assert.Equal(7, Config("Generator1").level);
        }

        [Fact]
        public void PricesMineLevelIncomeAndTheUpgradeRequirementFollowTheRules()
        {
            Start();
            Currency.AddSoft(1e6);
            var generator = Config("Generator1");
            for (int i = 0; i < 9; i++)
            {
                // The next level's price is 10 × 1.15^level; at level 2 it is 13.225.
                Assert.Equal(10 * System.Math.Pow(1.15, i), generator.GetGeneratorPriceForNextLevel(), 3);
                Controller.BuyGenerator("Generator1");
            }
            // Nine levels leave the mine level at 0 and income at 9/s, one per level.
            Assert.Equal(0, Controller.mineShaftLevel);
            Assert.Equal(9, Currency.softCoinsPerSec, 3);

            Controller.BuyGenerator("Generator1");
            // The tenth level raises the mine level to 1; the short run lets its label refresh.
            Game.Run(0.1f);

            Assert.Equal("1", Text("mineLevel"));
            // Income: level 10 times 1 per level, plus 1% per mine level.
            Assert.Equal(10 * 1.01, Currency.softCoinsPerSec, 3);
            // The soft upgrade stays locked until level 25.
            Controller.BuyGeneratorSoftUpgrade("Generator1");
            Assert.Equal(0, generator.softUpgradeLevel);
            // The million coins granted above pay for every level up to 25.
            while (generator.level < 25)
            {
                Controller.BuyGenerator("Generator1");
            }
            Controller.BuyGeneratorSoftUpgrade("Generator1");
            Assert.Equal(1, generator.softUpgradeLevel);
        }

        [Fact]
        public void ABuildingFillsItsBarAndPaysEverySpeedSecondsAndHoldsItWhileBlocked()
        {
            StartBuilding(10);
            Click("Generator1/buyButton");
            Click("buildingModeToggle");
            var building = Find("Generator1/Building").GetComponent<BuildingGeneratorVisualization>();
            var bar = Find("Generator1/production/progress").GetComponent<Slider>();
            // After 1.4 s one payment of 1 coin has landed, so the balance is 1, and the bar is
            // about halfway through the next cycle.
            Game.Run(1.4f);
            double coins = Currency.softCoins;

            Assert.Equal(1, coins);
            Assert.InRange(bar.value, 0.4f, 0.6f);
            Game.Run(1f);
            Assert.Equal(coins + 1, Currency.softCoins);

            // While blocked, the building keeps one generated coin, shows a full bar and pays
            // nothing; unblocking pays the held coin within a second.
            building.Block();
            Game.Run(2f);
            Assert.Equal(coins + 1, Currency.softCoins);
            Assert.Equal(1f, bar.value);
            Assert.Equal(1, building.generatedAmount);
            building.Unblock();
            Game.Run(1f);
            Assert.Equal(coins + 2, Currency.softCoins);

            // The held amount is saved and paid at once after a restart.
            building.Block();
            Game.Run(1f);
            Restart();
            // The held amount is saved as the string "1" and paid on load; building mode is off
            // after the restart.
            Assert.Equal("1", PlayerPrefs.GetString("Generator1.progress"));
            Assert.Equal(coins + 3, Currency.softCoins);
            Assert.Null(Game.Find("Generator1/available"));
        }

        [Fact]
        public void EachSecondTheBuildingsPayWhatPerSecondShows()
        {
            // 100 coins cover Generator1 at 10 and Generator2 at 80. The first 1.5 s gets past the
            // first cycles, so the next 3 s pay exactly 3 × softCoinsPerSec, within six decimals.
            StartBuilding(100);
            Click("Generator1/buyButton");
            Click("Generator2/buyButton");
            Game.Run(1.5f);
            double coins = Currency.softCoins;

            Game.Run(3f);

            Assert.Equal(coins + 3 * Currency.softCoinsPerSec, Currency.softCoins, 6);
        }

        [Fact]
        public void WorkersWalkToAMineShaftWaitWalkBackAndHideAndAreReused()
        {
            StartBuilding(10);
            Click("Generator1/buyButton");
            var workers = Find("Generator1/Building").GetComponent<GeneratorWorkersController>();
            // Half a second after the purchase, two worker instances exist.
            Game.Run(0.5f);
            Assert.Equal(2, workers.workersInstances.Count);
            var worker = workers.workersInstances[0];

            // The farther shaft is 5.6 s away at the agent's speed.
            Game.Run(6f);
            // The worker's position equals a shaft's, so it is waiting there. Its walk time is
            // that shaft's distance to the building divided by the agent's speed.
            var shaft = Controller.mineShaftsTransforms.Single(s => s.position == worker.transform.position);
            float walk = Vector3.Distance(shaft.position, workers.transform.position) / worker.GetComponent<NavMeshAgent>().speed;
            Assert.True(worker.gameObject.activeSelf);
            // Runs until two walks plus the 5 s wait have passed, minus the 6 s already run, plus
            // 0.3 s slack; the worker is then hidden at the building.
            Game.Run(2 * walk + 5f - 6f + 0.3f);

            Assert.False(worker.gameObject.activeSelf);
            Assert.Equal(workers.transform.position, worker.transform.position);
            // When the worker reappears, the instance count is unchanged: the hidden instance is
            // reused, not recreated.
            int pooled = workers.workersInstances.Count;
            Game.Run(4.5f);
            Assert.True(worker.gameObject.activeSelf);
            Assert.Equal(pooled, workers.workersInstances.Count);
        }

        /// <summary>Adds a generator of the kind given to the running game and buys it.</summary>
        static T AddGenerator<T>(string id, string target, float speed, float income) where T : GeneratorVisualization
        {
            // Speed and income come from the config; the income formula only sets variable_B.
            var config = new GeneratorConfig { id = id, speed = speed, incomeFormula = new GeneralFormula { variable_B = income } };
            var prefab = EngineHost.CreatePrefab(id);
            // The prefab gets a child node "debug" carrying a Text component.
            MainScene.Node("debug", prefab.transform).AddComponent<Text>();
            var visualization = new GeneratorVisualizationConfig
            {
                generatorName = id, generatorOutputName = target, visualizationObject = prefab.AddComponent<T>(),
                generatorPositionHolder = MainScene.Node(id + "Slot", null).AddComponent<GeneratorHolder>()
            };
            // Registered under its id before BuyGenerator, which looks generators up by that id.
            Controller.generatorReferences.Add(id, new GeneratorReferences { generator = new Gameplay.Upgrades.Generator.Generator(config), visualizationConfig = visualization });
            Controller.BuyGenerator(id);
            // Returns the instance spawned under the holder, not the component on the prefab.
            return visualization.generatorPositionHolder.GetComponentInChildren<T>();
        }

        [Fact]
        public void AnAttackerHitsAnEnemyThatPaysWhenItsHpRunsOutAndAClaimerClaimsItsTarget()
        {
            Start();
            // The enemy generator has speed 1000 and income 3; the second generator, aimed at
            // "Enemy", works every second with income 1.
            var enemy = AddGenerator<EnemyGeneratorVisualization>("Enemy", null, 1000f, 3f);
            AddGenerator<AttackerGeneratorVisualization>("Attacker", "Enemy", 1f, 1f);

            Game.Run(2.1f);
            // After two hits the enemy's hp is 1 and nothing is paid; the third hit empties it,
            // pays the enemy's 3 coins and restores its hp to 3.
            Assert.Equal(1, enemy.hp);
            Assert.Equal(0, Currency.softCoins);
            Game.Run(1f);
            Assert.Equal(3, enemy.hp);
            Assert.Equal(3, Currency.softCoins);

            // A claimer aimed at Enemy with speed 0.5 collects 3 more coins within 0.6 s without
            // touching the enemy's hp.
            AddGenerator<AutoClaimerGeneratorVisualization>("Claimer", "Enemy", 0.5f, 1f);
            Game.Run(0.6f);
            Assert.Equal(6, Currency.softCoins);
            Assert.Equal(3, enemy.hp);
        }

        [Fact]
        public void ColourControllersTintFromThePaletteAndTheSliderFillBlends()
        {
            Start();
            var palette = Manager.Get<ClickerColorManager>();
            // This palette colour is expected as the slider fill's start colour.
            var red = palette.GetColorForCategory(ClickerColorManager.ColorCategory.BUTTON_STYLE_A_BACKGROUND);
            // The upgrade rows alternate their background.
            Click("upgradesToggle");
            Assert.Equal(palette.GetColorForCategory(ClickerColorManager.ColorCategory.SCROLL_ELEMENT_1_BACKGROUND), Find("TapUpgrade").GetComponent<Image>().color);
            Assert.Equal(palette.GetColorForCategory(ClickerColorManager.ColorCategory.SCROLL_ELEMENT_2_BACKGROUND), Find("SoftUpgrade").GetComponent<Image>().color);

            var text = new GameObject("text").AddComponent<Text>();
            // Only RGB is replaced by the palette colour; the 0.5 alpha must survive.
            text.color = new Color(0, 0, 0, 0.5f);
            var tint = text.gameObject.AddComponent<ClickerColorController>();
            tint.category = ClickerColorManager.ColorCategory.DARK_FONT_COLOR;
            var grey = new GameObject("grey").AddComponent<TextMeshProUGUI>();
            // Saturation 0 must turn the text grey, with r, g and b equal.
            grey.gameObject.AddComponent<ClickerColorController>().saturationValue = 0;
            var slider = new GameObject("slider");
            // The slider stays inactive until the fill image and custom end colour are set, so the
            // component finds them when it is activated.
            slider.SetActive(false);
            slider.AddComponent<Slider>().maxValue = 100;
            var fill = slider.AddComponent<SliderFillColor>();
            fill.fillImage = new GameObject("fill").AddComponent<Image>();
            fill.useEndColorCustom = true;
            fill.endColorCustom = Color.white;
            slider.SetActive(true);
            slider.GetComponent<Slider>().value = 30;
            Game.Run(0.1f);

            var dark = palette.GetColorForCategory(ClickerColorManager.ColorCategory.DARK_FONT_COLOR);
            Assert.Equal(new Color(dark.r, dark.g, dark.b, 0.5f), text.color);
            Assert.Equal(grey.color.r, grey.color.g);
            Assert.Equal(grey.color.g, grey.color.b);
            // At value 30 of 100, the fill is expected to be Lerp(start, white, 0.4).
            Assert.Equal(Color.Lerp(red, Color.white, 0.4f), fill.fillImage.color);
        }

        [Fact]
        public void TapToComponentsAddOneOnAPress()
        {
            Start();
            var target = new GameObject("TapTo");
            target.AddComponent<TapToGetSoft>();
            target.AddComponent<TapToGetHard>();
            target.AddComponent<TapToGetElite>();
            target.AddComponent<TapToGetPerSec>();

            // One tap on an object carrying all four components adds one to each currency and to
            // income.
            Game.Tap(target);

            Assert.Equal(1, Currency.softCoins);
            Assert.Equal(1, Currency.hardCoins);
            Assert.Equal(1, Currency.eliteCoins);
            Assert.Equal(1, Currency.softCoinsPerSec);
        }
    }
}
