/*
 * Walks the tutorial groups (gameplay, first building, upgrades, soft reset, achievement, golems)
 * and checks their order, what each step does, and what is saved. Step reads the text on screen,
 * Next clicks through a step, and Saved reads the completion flags from PlayerPrefs. A group whose
 * completion flag is saved does not run again, and only one group shows at a time.
 */
using Common.Managers;
using Example;
using Gameplay.Upgrades;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class TutorialTests : GameTest
    {
        // The text of the step on screen, or null when none shows.
        static string Step() => Game.Find("TutorialMask/InfoPanel/text")?.GetComponent<TMP_Text>().text;

        // Clicks the step's highlight, or its info panel's button where the step uses that.
        static void Next()
        {
            // Game.Find gives null when the click area is missing, so the panel button is used
            // instead.
            Game.Click(Game.Find("TutorialMask/TutorialClickArea") ?? Find("TutorialMask/InfoPanel/button"));
            // 0.2 s lets the next step or group appear before the test reads it.
            Game.Run(0.2f);
        }

        /// <summary>
        /// A missing key reads as "false", so only a saved "true" counts.
        /// </summary>
        static bool Saved(string key) => PlayerPrefs.GetString(key, "false") == "true";

        [Fact]
        public void ANewGameHighlightsTheMountainAndClickingItTapsAndMovesOn()
        {
            Start(tutorial: true);

            Assert.Contains("welcome to your gold mine", Step());
            Next();

            // Clicking the mountain highlight also taps it for 1 coin.
            Assert.Equal(1, Currency.softCoins);
            Assert.Null(Step());
            Assert.True(Saved("tutorial.step.0.completed"));
        }

        [Fact]
        public void TheFirstBuildingPriceStartsTheFirstBuildingGroup()
        {
            Start(tutorial: true);
            // The {0} placeholder shows the value the step fills in, 1 here.
            Manager.Get<TranslationsManager>().AddText("tutorial.step.5", "every level up adds {0}%");
            Next();
            // 1 coin from the first step plus nine taps makes 10, enough for the first building,
            // whose price starts the group.
            for (int i = 0; i < 9; i++)
            {
                Game.Tap(Find("TapGenerator"));
            }
            Game.Run(0.2f);

            Assert.Contains("building button", Step());
            Next();
            Assert.True(Find("buildingModeToggle").GetComponent<UnityEngine.UI.Toggle>().isOn);
            Assert.Contains("construction site", Step());
            // Clicking the construction site buys Generator1 at level 1.
            Next();
            Assert.Equal(1, GameController.get.generatorReferences["Generator1"].generator.config.level);
            Assert.Contains("miners will start digging", Step());
            Next();
            Assert.Equal("every level up adds 1%", Step());
            Next();
            Assert.Null(Step());
        }

        [Fact]
        public void UpgradesSoftResetAchievementAndGolemGroupsRunInTurnAndTheLastStepEndsTheTutorial()
        {
            Start(tutorial: true);
            Next();

            Click("upgradesToggle");
            Game.Run(0.2f);
            Assert.Contains("upgrade center", Step());
            for (int i = 0; i < 4; i++)
            {
                Next();
            }
            // The four clicks go through the upgrades group.
            Assert.True(Saved("tutorial.step.8.completed"));

            // No mana stone yet: the soft-reset group is skipped each frame, not marked, and runs later.
            Assert.Null(Step());
            Assert.False(Saved("tutorial.soft.reset.steps.completed"));
            // Marking the first-building group done and adding gold lets the achievement and then
            // the soft-reset group run.
            PlayerPrefs.SetString("tutorial.first.building.steps.completed", "true");
            Currency.AddSoft(2000000);
            Game.Run(0.5f);
            Assert.Contains("you completed an achievement", Step());
            Next();
            Assert.Contains("mana stone", Step());
            for (int i = 0; i < 4; i++)
            {
                Next();
            }
            Assert.True(Saved("tutorial.step.12.completed"));

            // Golems come at the first spawn (300 s) only with two buildings or more.
            Click("buildingModeToggle");
            Click("Generator1/buyButton");
            Click("Generator2/buyButton");
            // Two buildings bought, then 300 s for the first golem spawn.
            Game.Run(300f);
            Assert.Contains("golden golems</color></font> live in this mountain", Step());
            Next();
            Assert.Contains("spawn offline", Step());
            Next();
            Assert.True(Manager.Get<TutorialManager>().tutorialFinished);
            // The finished flag is saved, so after a restart no step comes back.
            Restart();
            Assert.True(Manager.Get<TutorialManager>().tutorialFinished);
            Assert.Null(Step());
        }

        [Fact]
        public void AGroupDueUnderTheOfflineCoinsPopupShowsOnceItIsClosed()
        {
            // The first two groups are saved as done, so the next group due is the achievement
            // one.
            System.IO.File.WriteAllText(prefsPath, "{\"strings\":{\"tutorial.gameplay.steps.completed\":\"true\",\"tutorial.first.building.steps.completed\":\"true\"}}");
            Start(tutorial: true);
            Currency.AddSoft(10);
            GameController.get.BuyGenerator("Generator1");
            // 150 s away brings up the offline coins popup over gameplay.
            ComeBackAfter(150);
            Assert.Equal("OfflineCoinsState", Game.CurrentState());

            // "Gold digger" is reached under the popup.
            Currency.AddSoft(100);
            Game.Run(0.2f);
            // The step stays hidden while the popup is open.
            Assert.Null(Step());
            Click("OfflineCoinsScreen/returnButton");
            Game.Run(0.2f);

            Assert.Contains("you completed an achievement", Step());
        }

        [Fact]
        public void WithTheOptionOffTheTutorialIsMarkedFinishedAndNeverShows()
        {
            Start();

            Assert.True(Manager.Get<TutorialManager>().tutorialFinished);
            // With the tutorial option off, the TutorialManager object gets no ClickerTutorial.
            Assert.Null(Find("TutorialManager").GetComponent<ClickerTutorial>());
            Assert.Null(Step());
            // Turning the option on later does not bring the tutorial back, since it was saved as
            // finished.
            options.tutorial = true;
            Restart();
            Assert.Null(Step());
        }

        [Fact]
        public void OneGroupRunsAtATimeAndACompletedGroupNeverRunsAgain()
        {
            Start(tutorial: true);
            var tutorial = Manager.Get<TutorialManager>();

            // Asking for the upgrades group while gameplay is running still shows the gameplay
            // step.
            tutorial.ConstructUpgradesTutorialSteps();
            Game.Run(0.2f);
            Assert.Contains("welcome to your gold mine", Step());
            Next();
            Restart();
            Assert.Null(Step());
            tutorial = Manager.Get<TutorialManager>();
            // The gameplay group was saved as completed before the restart, so asking again shows
            // nothing.
            tutorial.ConstructGameplayTutorialSteps();
            Game.Run(0.2f);
            Assert.Null(Step());
            tutorial.ConstructUpgradesTutorialSteps();
            Game.Run(0.2f);
            Assert.Contains("upgrade center", Step());
        }
    }
}
