/*
 * Pause menu state: on start it wires the return and more-games buttons, then either pushes a
 * rate-us prompt or tries to show an ad, depending on saved play time. Return pops the state; more
 * games opens a URL taken from the model and records the click in stats.
 */
using UnityEngine;
using Common.Managers;
using Gameplay;

namespace States
{
    public class PauseState : ClickerUIState<PauseStateConnector>
    {
        protected override bool hasBackground { get { return false; } }
        protected override bool hasBackgroundOverlay { get { return false; } }
        protected override bool autoShowAds { get { return false; } }

        protected override string contextName { get { return "pause_started"; } }

        //LIFE CYCLE

        public override void StartState(Common.Managers.States.StartParameter parameter)
        {
            base.StartState(parameter);

            connector.onReturnButtonClicked = OnReturn;
            connector.onMoreGamesButtonClicked = ShowMoreGames;

            ShowRateUsIfNeeded();
        }

        private void ShowRateUsIfNeeded()
        {
            // Read from the key "timeSinceStartup": the seconds played since the first start. It
            // is 0 when nothing was saved.
            var secondsPlayed = PlayerPrefs.GetInt("timeSinceStartup", 0);

            // The prompt and the ad are exclusive: when the reminder is due, this pause shows no
            // ad; otherwise the ad is attempted.
            if( Manager.Get<ModelManager>().timeBasedRateUs.HasToShowRateReminder( secondsPlayed ) )
            {
                Manager.Get<StateMachineManager>().PushState<RateUsState>();
            }
            else
            {
                TryToShowAd();
            }
        }

        //OTHERS

        private void OnReturn()
        {
            Manager.Get<StateMachineManager>().PopState();
        }

        private void ShowMoreGames()
        {
            // The URL is opened before the stats call, so the click is recorded even though the
            // app may leave the foreground.
            Application.OpenURL(Manager.Get<ModelManager>().sog.GetSOGURL());
            Manager.Get<StatsManager>().SeeOtherGamesClicked();
        }
    }
}
