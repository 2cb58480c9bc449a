/*
 * Checks startup and core play: the main scene's counters after loading, the loading screen
 * without a logo, tap income from the mountain, progress kept across a restart, pause pushing over
 * gameplay, and how settings fall back to defaults. Each test uses the GameTest helpers Start,
 * Click, Tap and Run, except the settings test, which builds a ModelSettings directly.
 */
using System.Linq;
using Common.Managers;
using Common.Model;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void StartLoadsMainSceneAndShowsTheGameplayCounters()
        {
            // The loading screen asks for no video; its context name is empty.
            int loadingAds = AdsHandler.videoRequests.FindAll(r => r == "").Count;
            Start();

            // Game.Show returns the screen as text, one "path: text" entry per element.
            var screen = Game.Show();
            Assert.Contains("state: GameplayState", screen);
            Assert.Contains("LoadingScreen/loadingText: Loading...", screen);
            Assert.Contains("GameplayScreen/softCoins: 0.00", screen);
            Assert.Contains("GameplayScreen/rubies: 0", screen);
            Assert.Contains("GameplayScreen/manaStones: 0", screen);
            Assert.Contains("GameplayScreen/perSecond: 0.00/s", screen);
            Assert.Contains("GameplayScreen/mineLevel: 0", screen);
            Assert.Equal(loadingAds, AdsHandler.videoRequests.FindAll(r => r == "").Count);
        }

        [Fact]
        public void WithNoLogoImageTheLoadingScreenStillMovesOn()
        {
            Start();
            Game.Start(options);
            // Clears the logo on the first live LoadingStateConnector after a second Game.Start.
            EngineHost.liveObjects.Select(go => go.GetComponent<States.LoadingStateConnector>()).First(c => c != null).logoImage = null;

            Game.Run(0.5f);
            // The pause button only works after loading has moved on to gameplay.
            Click("pauseButton");

            Assert.Equal("PauseState", Game.CurrentState());
        }

        [Fact]
        public void TappingTheMountainAddsTheTapIncomeAndShowsItBriefly()
        {
            Start();

            Game.Tap(Find("TapGenerator"));
            Game.Run(0.1f);

            // One tap at level 0 gives 1 coin.
            Assert.Equal("1.00", Text("softCoins"));
            Assert.Equal("1.00", Text("ValueIndicator/value"));
            Game.Run(2f);
            // Two seconds later the indicator is gone.
            Assert.Null(Game.Find("ValueIndicator/value"));
        }

        [Fact]
        public void ProgressIsKeptAcrossARestart()
        {
            Start();
            for (int i = 0; i < 3; i++)
            {
                Game.Tap(Find("TapGenerator"));
            }

            Restart();

            // Three taps at 1 coin each give 3.
            Assert.Equal(3, Currency.softCoins);
            Assert.Equal("3.00", Text("softCoins"));
        }

        [Fact]
        public void PushFreezesTheStateBelowAndPopUnfreezesIt()
        {
            Start();
            var machine = Manager.Get<StateMachineManager>();
            // Building mode is turned on first so the test can see pause switch it off.
            Click("buildingModeToggle");

            Click("pauseButton");

            Assert.True(machine.IsCurrentStateA<States.PauseState>());
            Assert.False(Find("buildingModeToggle").GetComponent<UnityEngine.UI.Toggle>().isOn);
            Click("PauseScreen/returnButton");
            Assert.True(machine.IsCurrentStateA<States.GameplayState>());
            Assert.Null(Game.Find("PauseScreen"));
        }
    
        [Fact]
        public void ASettingReadsTheDownloadedValueElseTheDefault()
        {
            var description = new ModelDescription();
            description.AddDescription("requirement", 25);
            description.AddDescription("boost", 0.25f);
            var settings = new ModelSettings(description);

            settings.ApplyDownloaded(new System.Collections.Generic.Dictionary<string, string> { { "boost", "1.5" } });

            // A key with no downloaded value keeps its default, and the int 25 reads as the float
            // 25.
            Assert.Equal(25f, settings.GetFloat("requirement"));
            Assert.Equal(1.5f, settings.GetFloat("boost"));
            // GetInt drops the fraction, so the downloaded "1.5" reads as 1.
            Assert.Equal(1, settings.GetInt("boost"));
        }
    }
}
