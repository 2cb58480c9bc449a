/*
 * Pop-up state offering a rewarded ad. Its start parameter carries the ad reason, success and
 * return callbacks, and whether to show the ad at once. StartState wires the connector's buttons.
 * A successful ad invokes onSuccess, records two stats and pops the state. Return invokes onReturn
 * and pops.
 */
using Common.Managers;
using Common.Managers.States;
using UnityEngine;

namespace States
{
    public class WatchAdForBoostPopUpStateStartParameter : StartParameter
    {
        public StatsManager.AdReason reason;
        public bool immediatelyAd;
        public System.Action<bool> onSuccess;
        public System.Action onReturn;

    }

    public class WatchAdForBoostPopUpState : ClickerUIState<WatchAdForBoostPopUpStateConnector>
    {
        private WatchAdForBoostPopUpStateStartParameter _startParameter;

        protected override bool hasBackground
        {
            get { return false; }
        }

        protected override bool hasBackgroundOverlay
        {
            get { return false; }
        }

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);
            // The cast gives null for other parameter types. The immediate-ad check guards against
            // that.
            _startParameter = parameter as WatchAdForBoostPopUpStateStartParameter;
            connector.onBoostButtonClicked = OnBoost;
            connector.onReturnButtonClicked = OnReturn;

            if (_startParameter != null && _startParameter.immediatelyAd)
            {
                OnBoost();
            }
        }

        private void OnBoost()
        {
            // A failed or skipped ad leaves the pop-up open so the player can retry or return.
            AdsHandler.TryToShowRewardedVideo((success) =>
            { if (success) WatchedDesiredAd(); });
        }

        private void OnReturn()
        {
            _startParameter.onReturn();
            Manager.Get<StateMachineManager>().PopState();
        }

        private void WatchedDesiredAd() {
            if(_startParameter.onSuccess!= null)
                _startParameter.onSuccess.Invoke(true);
            // Stats are recorded only after a successful view, and after the success callback has
            // run.
            Manager.Get<StatsManager>().AdShownWithReason(_startParameter.reason);
            Manager.Get<StatsManager>().RewardedAdShown();
            Manager.Get<StateMachineManager>().PopState();
        }
    }
}
