/*
 * Splash loading screen that waits until any ad is available or a five-second real-time limit
 * passes, whichever comes first, then pushes the gameplay state. StartState removes an optional
 * starting overlay, fetches the ad manager, sets the deadline and shows the logo. UpdateState runs
 * every frame to move the fill bar and percentage text toward the deadline and check both exit
 * conditions, and FinishState unloads the logo before the base cleanup.
 */
using UnityEngine;
using Common.Managers;
using Gameplay;

namespace States
{
    public class LoadingState : ClickerUIState<LoadingStateConnector>
    {
        private const float TooMuchTimeOnAdsDownload = 5.0f;
        private bool _wasLogoLoaded = false;

        public Sprite logoBlackIos;
        public Sprite logoBlack;
        public string pathToLogo;

        private float _endTime;

        /// <summary>
        /// Fetched once in StartState and polled on every UpdateState call, so StartState must run
        /// first.
        /// </summary>
        private Common.Managers.HeyzapManagerV2 heyzapManager;

        public GameObject startingBackgroundOverlay;


        protected override bool hasBackground { get { return false; } }
        protected override bool canShowBanner { get { return false; } }

        protected override bool autoShowAds { get { return false; } }

        //LIFE CYCLE

        public override void StartState(Common.Managers.States.StartParameter parameter)
        {
            base.StartState( parameter );

            if( startingBackgroundOverlay != null )
            {
                Destroy( startingBackgroundOverlay );
            }

            heyzapManager = Manager.Get<HeyzapManagerV2> ();

            // Real time is used so the deadline is unaffected by Time.timeScale; the fill bar in
            // UpdateState is derived from how close this deadline is.
            _endTime = Time.realtimeSinceStartup + TooMuchTimeOnAdsDownload;

            SetLogo();

            connector.loadingFillImage.fillAmount = 0.0f;
            // Starts at "Loading... 0%": the fill times 100 is formatted with no decimals.
            connector.loadingText.text = "Loading... {0}%".Formatted((connector.loadingFillImage.fillAmount*100.0f).ToString("F0"));
        }

        private void SetLogo()
        {
            _wasLogoLoaded = false;

            if (connector.logoImage != null)
            {
                connector.logoImage.sprite = Resources.Load<Sprite>(pathToLogo);
                _wasLogoLoaded = true;
            }

            if (connector.logoImage != null)
            {
                connector.logoImage.sprite = ChooseSprite();
            }
        }

        private Sprite ChooseSprite()
        {
            // Android gets logoBlack; every other platform, iOS and the editor included, gets
            // logoBlackIos.
            if (Application.platform == RuntimePlatform.Android)
                return (logoBlack);
            else
                return (logoBlackIos);
        }

        private void UnloadLogo()
        {
            if (_wasLogoLoaded)
            {
                Resources.UnloadAsset(connector.logoImage.sprite);
            }

            if (connector.logoImage != null)
            {
                connector.logoImage.color = Color.black;
            }

            connector.logoImage = null;
        }
        

        public override void FinishState()
        {
            UnloadLogo();
            base.FinishState();
        }

        public override void UpdateState()
        {
            // The fill grows linearly from 0 at start to 1 at the deadline: with the 5-second
            // limit, 2 seconds in it is 1 - 3/5 = 0.4, shown as "Loading... 40%". Image clamps
            // fillAmount to 0..1, so the text, read back from it, stops at 100%.
            connector.loadingFillImage.fillAmount = 1.0f - (_endTime - Time.realtimeSinceStartup) / TooMuchTimeOnAdsDownload;
            connector.loadingText.text = "Loading... {0}%"
                .Formatted((connector.loadingFillImage.fillAmount * 100.0f).ToString("F0"));

            var hasTimerExpired = Time.realtimeSinceStartup > _endTime;

            // Either condition ends the wait, so an ad becoming available early skips the rest of
            // the timer.
            if (hasTimerExpired || heyzapManager.AreAnyAdsAvaible())
            {
                Manager.Get<StateMachineManager>().PushState<GameplayState>();
            }
        }
    }
}
