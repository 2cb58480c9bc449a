/*
 * Tests of the production boost, offline earnings, the pause and rate-us screens, and the loading
 * state. Each test moves between game states with button clicks and key presses, then reads the
 * state name through Game.CurrentState. Ad activity is measured as a difference from a baseline
 * taken after Start, using AdsHandler's rewarded-video count and its pause-start requests. Passing
 * time is simulated by moving TimeManager end times, writing saved PlayerPrefs before a restart,
 * or the inherited ComeBackAfter helper.
 */
using System;
using System.IO;
using Common.Managers;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class BoostTests : GameTest
    {
        TimeManager Timers => Manager.Get<TimeManager>();

        /// <summary>
        /// Counts every "pause_started" request logged so far, so tests compare it against a value
        /// read earlier in the same run.
        /// </summary>
        static int PauseAds => AdsHandler.videoRequests.FindAll(r => r == "pause_started").Count;

        /// <summary>
        /// Ten coins match the first building's 10.00 price, so after the purchase the balance is
        /// back to zero; building mode is switched off again before the test continues.
        /// </summary>
        void BuyFirstBuilding()
        {
            Currency.AddSoft(10);
            Click("buildingModeToggle");
            Click("Generator1/buyButton");
            Click("buildingModeToggle");
        }

        [Fact]
        public void TheBoostPopupClosesOnReturnAndItsAdDoublesIncome()
        {
            Start();
            BuyFirstBuilding();
            double income = Currency.softCoinsPerSec;
            Click("boostToggle");
            // The toggle opens the boost popup state; its return button goes back to gameplay
            // without playing an ad.
            Assert.Equal("WatchAdForBoostPopUpState", Game.CurrentState());
            Click("BoostPopup/returnButton");
            Assert.Equal("GameplayState", Game.CurrentState());

            int ads = AdsHandler.rewardedVideosShown;
            // Alpha4 opens the boost popup directly; the frame run lets it appear before its
            // button is clicked.
            EngineHost.PressKey(KeyCode.Alpha4);
            Game.Run(Game.FrameTime);
            Click("BoostPopup/boostButton");

            Assert.Equal(ads + 1, AdsHandler.rewardedVideosShown);
            // Income doubles and the timer slider spans 7200 s. A little time has already passed,
            // so the value lies just under the maximum and the label truncates to "1 h 59 m".
            Assert.Equal(2 * income, Currency.softCoinsPerSec);
            Assert.Equal(7200f, Find("boostTimeLeft").GetComponent<Slider>().maxValue);
            Assert.InRange(Find("boostTimeLeft").GetComponent<Slider>().value, 7190f, 7200f);
            Assert.Equal("1 h 59 m", Text("boostTimeLeftText"));
        }

        [Fact]
        public void WhenTheBoostEndsTheAlertReturnsAndIncomeIsRecomputed()
        {
            Start();
            BuyFirstBuilding();
            double income = Currency.softCoinsPerSec;
            Click("boostToggle");
            Click("BoostPopup/boostButton");

            // SetEndTime takes hours from now; 0 ends the boost, which takes effect on the next
            // frame.
            Timers.SetEndTime(TimeManager.TimerType.PRODUCTION_BOOST, 0f);
            Game.Run(Game.FrameTime);

            // Income returns to its unboosted value, the alert icon and toggle come back, and the
            // timer slider is removed.
            Assert.Equal(income, Currency.softCoinsPerSec);
            Assert.NotNull(Game.Find("boostAlertIcon"));
            Assert.Null(Game.Find("boostTimeLeft"));
            Assert.True(Find("boostToggle").GetComponent<Toggle>().interactable);
        }

        [Fact]
        public void IncomeDoubledByABoostThatEndedWhileAwayIsRecomputedOnStart()
        {
            Start();
            BuyFirstBuilding();
            double income = Currency.softCoinsPerSec;
            Click("boostToggle");
            Click("BoostPopup/boostButton");

            // The game is quit and a boost end time one second in the past is written under the
            // key the timer saves to; Save flushes it before Game.Start reloads with the inherited
            // options.
            EngineHost.Quit();
            PlayerPrefs.SetString("PRODUCTION_BOOST.end.time", DateTime.Now.AddSeconds(-1).ToString());
            PlayerPrefs.Save();
            Game.Start(options);
            // Half a second is enough because loading moves on as soon as an ad is ready, as the
            // loading test below shows.
            Game.Run(0.5f);

            Assert.Equal(income, Currency.softCoinsPerSec);
            // A single building yields 1.00/s once the expired boost is dropped.
            Assert.Equal("1.00/s", Text("perSecond"));
        }

        [Fact]
        public void TimerTextsShowSecondsThenMinutesThenHours()
        {
            Start();
            Click("boostToggle");
            Click("BoostPopup/boostButton");

            var shown = new System.Collections.Generic.List<string>();
            // 40 s, 30 min and 3 h are each converted to hours for SetEndTime. One frame elapses
            // before each read, so the expected seconds allow one or two less and 3 h reads "2 h
            // 59 m".
            foreach (float seconds in new[] { 40f, 1800f, 3 * 3600f })
            {
                Timers.SetEndTime(TimeManager.TimerType.PRODUCTION_BOOST, seconds / 3600f);
                Game.Run(Game.FrameTime);
                shown.Add(Text("boostTimeLeftText"));
            }

            Assert.Matches("^3[89] s$", shown[0]);
            Assert.Matches("^29 m 5[89] s$", shown[1]);
            Assert.Equal("2 h 59 m", shown[2]);
        }

        [Fact]
        public void OfflineEarningsShowTheTimeAwayAndReturnCollectsThem()
        {
            Start();
            BuyFirstBuilding();
            double income = Currency.softCoinsPerSec;

            // 25 hours away: the screen shows the time as hours and minutes, and return pays
            // single income for that span with ten seconds of slack.
            ComeBackAfter(25 * 3600);

            Assert.Equal("OfflineCoinsState", Game.CurrentState());
            Assert.StartsWith("You were away for 25 h 0 m", Text("OfflineCoinsScreen/awayText"));
            double before = Currency.softCoins;
            Click("OfflineCoinsScreen/returnButton");
            Assert.Equal("GameplayState", Game.CurrentState());
            Assert.InRange(Currency.softCoins - before, 25 * 3600 * income, 25 * 3600 * income + 10 * income);
        }

        [Fact]
        public void DoubleCollectsTwiceForAnAdThenShowsItsCooldown()
        {
            Start();
            BuyFirstBuilding();
            double income = Currency.softCoinsPerSec;
            ComeBackAfter(100);
            double before = Currency.softCoins;
            int ads = AdsHandler.rewardedVideosShown;

            // Double plays one rewarded video and pays twice the time away: 100 s gives about 200
            // × income, with slack for elapsed frames.
            Click("OfflineCoinsScreen/doubleButton");

            Assert.Equal(ads + 1, AdsHandler.rewardedVideosShown);
            Assert.Equal("GameplayState", Game.CurrentState());
            Assert.InRange(Currency.softCoins - before, 200 * income, 210 * income);
            // A second return soon after finds the double button removed and its remaining
            // cooldown shown instead.
            ComeBackAfter(100);
            Assert.Null(Game.Find("OfflineCoinsScreen/doubleButton"));
            Assert.Equal("1 h 59 m", Text("OfflineCoinsScreen/doubleTimer"));
        }

        [Fact]
        public void ThePauseScreenOpensMoreGamesAndCloses()
        {
            Start();
            int ads = PauseAds;
            // Opening the link is written to Console.Out, so output is redirected around the
            // click; finally restores the writer even if the click throws.
            var output = new StringWriter();
            var console = Console.Out;

            Click("pauseButton");
            Console.SetOut(output);
            try
            {
                Click("PauseScreen/moreGamesButton");
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Equal("PauseState", Game.CurrentState());
            // Opening pause requested one pause ad, and the more-games click keeps the game in
            // PauseState.
            Assert.Equal(ads + 1, PauseAds);
            Assert.Contains("OpenURL: https://example.com/more-games", output.ToString());
            Assert.Contains("SeeOtherGamesClicked()", Manager.Get<StatsManager>().events);
            Click("PauseScreen/returnButton");
            Assert.Equal("GameplayState", Game.CurrentState());
        }

        [Fact]
        public void PastTheRateUsTimeThePopupOpensInsteadOfAnAdUntilRated()
        {
            Start();
            int ads = PauseAds;
            // With timeSinceStartup at 599, pause opens normally; at 600 it opens the rate-us
            // popup instead, which still counts one pause ad request.
            PlayerPrefs.SetInt("timeSinceStartup", 599);
            Click("pauseButton");
            Assert.Equal("PauseState", Game.CurrentState());
            Click("PauseScreen/returnButton");

            PlayerPrefs.SetInt("timeSinceStartup", 600);
            Click("pauseButton");
            Assert.Equal("RateUsState", Game.CurrentState());
            Assert.Equal(ads + 1, PauseAds);
            Assert.Equal("Later", Find("RateUsPopup/leftButton/text").GetComponent<Text>().text);
            // The "Later" button leads back to the pause screen.
            Click("RateUsPopup/leftButton");
            Assert.Equal("PauseState", Game.CurrentState());
            Click("PauseScreen/returnButton");

            // While not rated, the coins button also shows rate-us, with the shop already built
            // underneath; rating leads to the shop, and afterwards pause opens normally again.
            Click("addMoreCoinsButton");
            Assert.Equal("RateUsState", Game.CurrentState());
            Assert.NotNull(Game.Find("ShopScreen/products/Product"));
            Click("RateUsPopup/rightButton");
            Assert.Equal("IAPShopState", Game.CurrentState());
            Click("ShopScreen/returnButton");
            Click("pauseButton");
            Assert.Equal("PauseState", Game.CurrentState());
        }

        [Fact]
        public void LoadingMovesOnOnceAnAdIsReadyElseAfterFiveSeconds()
        {
            Start();
            Assert.Equal("GameplayState", Game.CurrentState());

            // Restarts in-process with ads marked not ready, so loading waits its full five
            // seconds: at 4.8 s the text reads 95%, and by 5.1 s gameplay has begun.
            Game.Start(options);
            Manager.Get<HeyzapManagerV2>().adsReady = false;
            Game.Run(4.8f);
            Assert.Equal("LoadingState", Game.CurrentState());
            Assert.Equal("Loading... 95%", Text("loadingText"));
            Game.Run(0.3f);
            Assert.Equal("GameplayState", Game.CurrentState());
        }
    }
}
