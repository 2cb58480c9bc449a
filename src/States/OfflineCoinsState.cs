/*
 * Screen shown when the player comes back, paying out coins earned while away. StartState reads
 * the away span from the quit timer, sums the income of eligible generators over it, and shows the
 * time and total. The player either takes the coins and closes the state, or watches a rewarded
 * video to receive them multiplied by a boost factor, which also starts the double-coins timer.
 * While that timer runs, UpdateState shows its remaining time in place of the double button; an
 * optional start parameter swaps the description for a custom translated text.
 */
using Common.Managers.States;
using UnityEngine;
using Common.Managers;
using Gameplay.Upgrades;
using Gameplay;

namespace States
{
    /// <summary>
    /// When customDescriptionKey is non-empty, the description uses this key and default text
    /// instead of the formatted away time.
    /// </summary>
    public class OfflineCoinsStateStartParameter : StartParameter
    {
        public string customDescriptionKey = string.Empty;
        public string customDescriptionDefault = string.Empty;
    }

    public class OfflineCoinsState : ClickerUIState<OfflineCoinsStateConnector>
    {
        private TimeManager _timeManager;
        private CurrencyManager _currencyManager;

        /// <summary>
        /// Total coins earned while away; filled once in StartState and paid out by whichever
        /// button the player uses.
        /// </summary>
        private double _gatheredOfflineCoins;

        private float _doubleBoostBase;
        private float _doubleBoostHours;

        private OfflineCoinsStateStartParameter _startParameter;

        protected override bool hasBackground { get { return false; } }
        protected override bool hasBackgroundOverlay { get { return false; } }
        protected override bool autoShowAds { get { return false; } }

        //LIFE CYCLE

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            // The as cast yields null for a missing or different parameter, and
            // UpdateOfflineTimeText then falls back to the time-based description.
            _startParameter = parameter as OfflineCoinsStateStartParameter;
            _timeManager = Manager.Get<TimeManager>();
            _currencyManager = Manager.Get<CurrencyManager>();

            _doubleBoostBase = Manager.Get<ModelManager>().currencyModule.GetOfflineDoubleBoostBase();
            _doubleBoostHours = Manager.Get<ModelManager>().currencyModule.GetDoubleOfflineCoinsHours();
            // Reset before summing, because CountGatheredOfflineCoins only adds to it.
            _gatheredOfflineCoins = 0.0f;

            connector.onReturnButtonClicked = OnReturn;
            connector.onDoubleButtonClicked = OnDouble;

            // Both start in the timer view; the first UpdateState swaps to the double button if
            // the double-coins timer has already run out.
            connector.doubleButton.gameObject.SetActive(false);
            connector.doubleCoinsTimerButton.SetActive(true);

            CountGatheredOfflineCoins();
            UpdateOfflineTimeText();
        }

        private void CountGatheredOfflineCoins() 
        {
            // Abs turns the quit timer's value into a positive number of seconds whatever its
            // sign, so two hours away gives 7200.
            var total = Mathf.Abs((float)_timeManager.GetTimeLeftFor(TimeManager.TimerType.QUIT_TIME).TotalSeconds);
            foreach (var reference in GameController.get.generatorReferences.Values)
            {
                // Unbuilt generators (level 0 or below), non-upgradeable ones and those blocked by
                // an intruder earn nothing; e.g. two eligible generators at 3 and 5 income over
                // 7200 seconds add 57600.
                if (reference.generator.config.level <= 0)
                    continue;

                if (!reference.generator.config.upgradeable)
                    continue;

                if (reference.generator.config.blockedOutputByIntruder)
                    continue;

                _gatheredOfflineCoins += reference.generator.config.GetIncomeAmount()*total;
            }
        }

        private void OnReturn() 
        {
            _currencyManager.AddSoft(_gatheredOfflineCoins);
            Manager.Get<StateMachineManager>().PopState();
        }

        private void OnDouble() 
        {
            // Coins are paid only inside the success callback; on failure nothing is paid and the
            // state stays open so the player can still return.
            AdsHandler.TryToShowRewardedVideo ((success) => 
            {
                if (!success)
                    return;
                
                // This replaces the plain payout rather than adding to it: 57600 coins with a
                // boost base of 2 pays 115200.
                _currencyManager.AddSoft(_gatheredOfflineCoins * _doubleBoostBase);
                // Starting this timer keeps the double button hidden behind the countdown on later
                // openings of this screen until it expires.
                _timeManager.SetEndTime(TimeManager.TimerType.OFFLINE_DOUBLE_COINS, _doubleBoostHours);
                Manager.Get<StateMachineManager>().PopState();
            });
        }

        private void UpdateOfflineTimeText()
        {
            var passedTime = _timeManager.GetTimeLeftFor(TimeManager.TimerType.QUIT_TIME);

            // Only a parameter with a non-empty key switches to the custom text; otherwise the
            // away time is filled into the translation.
            if (_startParameter == null || _startParameter.customDescriptionKey.IsNullOrEmpty())
            {
                // Whole hours, days included, as the coin total uses the full span.
                connector.UpdateOfflineCoinsText(Mathf.Abs((int) passedTime.TotalHours), 
                    Mathf.Abs(passedTime.Minutes), 
                    Mathf.Abs(passedTime.Seconds), 
                    _gatheredOfflineCoins.ToFormattedString("0.00"));
            }
            else
            {
                connector.offlineCoinsTranslation.defaultText = _startParameter.customDescriptionDefault;
                connector.offlineCoinsTranslation.translationKey = _startParameter.customDescriptionKey;

                connector.offlineCoinsTranslation.ForceRefresh();
            }
        }

        private void UpdateDoubleCoinsText()
        {
            var timeLeft = _timeManager.GetTimeLeftFor(TimeManager.TimerType.OFFLINE_DOUBLE_COINS);

            // Once the timer has run out, swap the countdown for the double button; the activeSelf
            // checks skip redundant SetActive calls made every frame.
            if (timeLeft.TotalSeconds <= 0.0) 
            {
                if (!connector.doubleButton.gameObject.activeSelf)
                    connector.doubleButton.gameObject.SetActive(true);

                if (connector.doubleCoinsTimerButton.activeSelf)
                    connector.doubleCoinsTimerButton.SetActive(false);

                return;
            }

            // Formats by size: up to 60 seconds "45 s", up to an hour "12 m 5 s", beyond that "3 h
            // 20 m"; Hours is the TimeSpan hour component, so whole days are not shown.
            if (timeLeft.TotalSeconds <= 60) {
                connector.doubleCoinsTimerText.text = "{0} s".Formatted(timeLeft.Seconds);
            } else if (timeLeft.TotalSeconds <= 3600) {
                connector.doubleCoinsTimerText.text = "{0} m {1} s".Formatted(timeLeft.Minutes, timeLeft.Seconds);
            } else {
                connector.doubleCoinsTimerText.text = "{0} h {1} m".Formatted(timeLeft.Hours, timeLeft.Minutes);
            }
        }

        public override void UpdateState()
        {
            base.UpdateState();
            UpdateDoubleCoinsText();
        }
    }
}
