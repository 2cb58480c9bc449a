using Common.Managers;
using Common.Managers.States;
using UnityEngine;

namespace States
{
    /// <summary>
    /// Asks the player to rate the game. Rating is remembered under "rate.us.rated", which stops
    /// TimeBasedRateUsReminderModule from asking again; Later just closes the popup.
    /// </summary>
    public class RateUsState : ClickerUIState<GenericPopupStateConnector>
    {
        protected override bool hasBackground { get { return false; } }
        protected override bool hasBackgroundOverlay { get { return false; } }
        protected override bool autoShowAds { get { return false; } }

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            SetText(connector.title, "rate.us.title", "Enjoying the game?");
            SetText(connector.message, "rate.us.message", "Please take a moment to rate us!");
            SetText(connector.rightButtonText, "rate.us.rate", "Rate");
            SetText(connector.leftButtonText, "rate.us.later", "Later");

            // The connector is shared by popups, so earlier listeners are dropped first.
            connector.rightButton.onClick.RemoveAllListeners();
            connector.rightButton.onClick.AddListener(OnRate);
            connector.leftButton.onClick.RemoveAllListeners();
            connector.leftButton.onClick.AddListener(OnLater);
        }

        private void SetText(TranslateText text, string key, string defaultText)
        {
            text.translationKey = key;
            text.defaultText = defaultText;
            text.ForceRefresh();
        }

        private void OnRate()
        {
            PlayerPrefs.SetString("rate.us.rated", "true");
            Manager.Get<StateMachineManager>().PopState();
        }

        private void OnLater()
        {
            Manager.Get<StateMachineManager>().PopState();
        }
    }
}
