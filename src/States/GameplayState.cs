/*
 * Runs the main gameplay screen on top of the shared clicker base. StartState caches the currency,
 * time and tutorial managers, wires each connector callback to a handler here, starts game logic
 * and builds the upgrade, achievement and elite lists. Each UpdateState then uses those cached
 * managers to refresh the currency texts and the boost and special offer timers. The two upgrade
 * panels share one rule for the crosspromo icon: it is hidden while either panel is open and
 * returns only once both are closed.
 */
using System.Collections;
using System.Collections.Generic;
using Common.Crosspromo;
using Common.Managers;
using Common.Managers.Audio;
using Common.Managers.States;
using Common.Utils;
using Gameplay;
using Gameplay.Audio;
using Gameplay.Upgrades;
using GameUI;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
public class GameplayState : ClickerUIState<GameplayStateConnector>
{
    private CurrencyManager _currencyManager;
    private TimeManager _timeManager;
    private TutorialManager _tutorialManager;

    public GameplayState()
    {
    }

    /// <summary>
    /// Both background flags are false, so the base ResetCommonUi turns background and overlay off
    /// on start and on unfreeze.
    /// </summary>
    protected override bool hasBackground
    {
        get { return false; }
    }

    protected override bool hasBackgroundOverlay
    {
        get { return false; }
    }

    public GameplayStateConnector getConnector
    {
        get { return connector; }
    }

    protected override bool autoShowAds
    {
        get { return true; }
    }

    /// <summary>
    /// The base StartState passes this name to its video ad attempt, which runs because autoShowAds
    /// is true.
    /// </summary>
    protected override string contextName
    {
        get { return "gameplay_started"; }
    }

    public override void StartState(StartParameter parameter)
    {
        // Runs first, so the base sets the background, toggles the connector object off and on,
        // and tries the banner and video before the gameplay setup below.
        base.StartState(parameter);

        TimeScaleHelper.value = 1f;

        // UpdateTexts, UpdateBoostTimer and the delayed offline coins check read these fields, so
        // they must be set here before any of those run.
        _currencyManager = Manager.Get<CurrencyManager>();
        _timeManager = Manager.Get<TimeManager>();
        _tutorialManager = Manager.Get<TutorialManager>();

        // Init UI actions
        connector.onPauseButtonClicked = ShowPauseWindow;
        connector.onAddMoreCoinsButton = ShowShopWindow;
        connector.onSpecialOfferButton = ShowShopWindow;
        connector.onSoftResetActivate = SoftReset;
        connector.onShowAchievementsButtonClicked = ShowAchievements;
        connector.onHideAchievementsButtonClicked = HideAchievements;
        connector.onHideUpgradesButtonClicked = HideUpgrades;
        connector.onHideEliteUpgradesButtonClicked = HideEliteUpgrades;
        connector.onSoftUpgradesToggleClicked = SwitchToSoftUpgrades;
        connector.onHardUpgradesToggleClicked = SwitchToHardUpgrades;
        connector.onUpgradesToggleClicked = ShowUpgrades;
        connector.onBuildingModeToggleClicked = BuildingMode;
        connector.onEliteUpgradesToggleClicked = ShowEliteUpgrades;
        connector.onBoostToggleClicked = ShowBoostWindow;

        // Init crosspromo icon
        ShowCrosspromo();

        // Show offline coins
        StartCoroutine(ShowOfflineCoins());

        // Start game logic
        GameController.get.GameplayStarted();

        _tutorialManager.ConstructGameplayTutorialSteps();

        // Init upgrades
        connector.InitUpgradesList();

        // Init achievements
        connector.InitAchievementsList();

        // Init elite upgrades
        connector.InitEliteUpgradesList();

        // Init boost timer
        connector.InitBoostTimer();
    }

    private void UpdateTexts()
    {
        connector.softMonitor.text = _currencyManager.softCoins.ToFormattedString("0.00");
        connector.hardMonitor.text = _currencyManager.hardCoins.ToFormattedString("0");
        connector.eliteMonitor.text = _currencyManager.eliteCoins.ToFormattedString("0");
        connector.softPerSecMonitor.text = "{0}/s".Formatted(_currencyManager.softCoinsPerSec.ToFormattedString("0.00"));
        connector.mineShaftMonitor.text = GameController.get.mineShaftLevel.ToString();

        // Boost
        UpdateBoostTimer();

        // Special Offer
        UpdateSpecialOfferTimer();
    }

    private void UpdateBoostTimer()
    {
        // The slider is only activated in the boost success callback, so a hidden slider means
        // there is no boost to display.
        if (connector.boostTimeLeftSlider.gameObject.activeSelf == false)
        {
            return;
        }

        var productionBoostTimer = _timeManager.GetTimeLeftFor(TimeManager.TimerType.PRODUCTION_BOOST);

        // If time is out - disable boost
        if (productionBoostTimer.TotalSeconds <= 0)
        {
            // At zero the rate is recomputed and the alert icon is shown. Nothing here hides the
            // slider, so while it stays active this branch runs again on each update.
            _currencyManager.UpdateSoftCoinsPerSec();
            connector.ShowBoostAlertIcon();

            return;
        }

        // Update texts
        if (productionBoostTimer.TotalSeconds <= 60)
        {
            // Up to 60 seconds only the seconds component shows: 45 s left gives "45 s", but
            // exactly 60 gives "0 s" because the Seconds component of one minute is 0.
            connector.boostTimeLeftText.text = "{0} s".Formatted(productionBoostTimer.Seconds);
        }
        else if (productionBoostTimer.TotalSeconds <= 3600)
        {
            // Up to an hour, 125 s gives "2 m 5 s", and exactly 3600 s gives "0 m 0 s" because
            // both components are 0 at one hour.
            connector.boostTimeLeftText.text = "{0} m {1} s".Formatted(productionBoostTimer.Minutes,
                productionBoostTimer.Seconds);
        }
        else
        {
            // Above an hour, 5400 s gives "1 h 30 m". Hours is a component rather than a total, so
            // 25 hours reads "1 h 0 m".
            connector.boostTimeLeftText.text = "{0} h {1} m".Formatted(productionBoostTimer.Hours,
                productionBoostTimer.Minutes);
        }

        // The fraction is dropped, so 125.7 s left sets the slider to 125, measured against the
        // maximum of hours times 3600 set on success.
        connector.boostTimeLeftSlider.value = (int) productionBoostTimer.TotalSeconds;
    }

    private void UpdateSpecialOfferTimer()
    {
        // Go out if active promo products wasn't created
        if (IAPStoreManager.Instance.promoProducts.Count == 0)
        {
            // The button is hidden when no promo products exist or the active one is bought.
            // Checking activeSelf first means SetActive is only called on a change.
            if (connector.specialOfferButton.gameObject.activeSelf)
            {
                connector.specialOfferButton.gameObject.SetActive(false);
            }

            return;
        }
        // Get active product
        var activeProduct = IAPStoreManager.Instance.activePromoProductConfig;

        // If product was bought - go out
        if (activeProduct.productBought)
        {
            if (connector.specialOfferButton.gameObject.activeSelf)
            {
                connector.specialOfferButton.gameObject.SetActive(false);
            }
            return;
        }

        var iapPromoProductTimer = _timeManager.GetTimeLeftFor(TimeManager.TimerType.IAP_PROMO);

        // If time is out - update current promo and set new
        if (iapPromoProductTimer.TotalSeconds <= 0)
        {
            // On expiry a new promo is selected and this update stops there, so the button and
            // text are next touched on the following update.
            IAPStoreManager.Instance.SetNewPromoProduct();
            return;
        }
        // Activate special offer button if need
        if (connector.specialOfferButton.gameObject.activeSelf == false)
        {
            connector.specialOfferButton.gameObject.SetActive(true);
        }
        // Update texts
        if (iapPromoProductTimer.TotalSeconds <= 60)
        {
            connector.specialOfferTimerText.text = "{0} s".Formatted(iapPromoProductTimer.Seconds);
        }
        else if (iapPromoProductTimer.TotalSeconds <= 3600)
        {
            connector.specialOfferTimerText.text = "{0} m {1} s".Formatted(iapPromoProductTimer.Minutes,
                iapPromoProductTimer.Seconds);
        }
        else
        {
            connector.specialOfferTimerText.text = "{0} h {1} m".Formatted(iapPromoProductTimer.Hours,
                iapPromoProductTimer.Minutes);
        }
    }

    private void ShowPauseWindow()
    {
        Manager.Get<StateMachineManager>().PushState<PauseState>();
    }

    private void ShowShopWindow()
    {
        Manager.Get<StateMachineManager>().PushState<IAPShopState>();
    }

    private void SoftReset()
    {
        Manager.Get<StateMachineManager>().PushState<SoftResetConfirmationState>();
    }

    private void ShowAchievements()
    {
        // Opening achievements hides the crosspromo, and closing them shows it again without
        // checking either upgrade toggle.
        HideCrosspromo();
        connector.ShowAchievementsList();
    }

    private void HideAchievements()
    {
        ShowCrosspromo();
        connector.HideAchievementsList();
    }

    private void HideUpgrades()
    {
        connector.upgradesToggle.isOn = false;
    }

    private void HideEliteUpgrades()
    {
        connector.eliteUpgradesToggle.isOn = false;
    }

    private void SwitchToSoftUpgrades(bool active)
    {
        // Returns on false, so only the call that turns a toggle on refreshes the lists and swaps
        // which of the two is active.
        if (active == false)
        {
            return;
        }
        connector.UpdateUpgradesList();
        connector.softUpgradesList.SetActive(true);
        connector.hardUpgradesList.SetActive(false);
    }

    private void SwitchToHardUpgrades(bool active)
    {
        if (active == false)
        {
            return;
        }
        connector.UpdateUpgradesList();
        connector.softUpgradesList.SetActive(false);
        connector.hardUpgradesList.SetActive(true);
    }

    private void ShowUpgrades(bool active)
    {
        if (active)
        {
            connector.HideAchievementsList();
            HideCrosspromo();

            AdsHandler.TryToShowVideo("upgrades_clicked");

            Manager.Get<TutorialManager>().ConstructUpgradesTutorialSteps();
            connector.ShowUpgradesList();
        }
        else
        {
            // The crosspromo comes back only if the elite panel is also closed; ShowEliteUpgrades
            // makes the mirror check against the upgrades toggle.
            if (connector.eliteUpgradesToggle.isOn == false)
            {
                ShowCrosspromo();
            }
            connector.HideUpgradesList();
        }
    }

    private void BuildingMode(bool active)
    {
        GameController.get.buildingMode = active;
    }

    private void ShowEliteUpgrades(bool active)
    {
        if (active)
        {
            connector.HideAchievementsList();
            HideCrosspromo();

            AdsHandler.TryToShowVideo("elite_upgrades_clicked");

            connector.ShowEliteUpgradesList();

        }
        else
        {
            if (connector.upgradesToggle.isOn == false)
            {
                ShowCrosspromo();
            }
            connector.HideEliteUpgradesList();
        }
    }

    private void ShowBoostWindow(bool active)
    {
        if (!active)
        {
            return;
        }

        // Go out if window already showed
        if (Manager.Get<StateMachineManager>().IsCurrentStateA<WatchAdForBoostPopUpState>())
        {
            // Prevents a second popup from being pushed; both the toggle and the 4 key in Update
            // reach this method.
            return;
        }

        // Read once when the popup opens and captured by the success callback, so the boost length
        // is fixed at this moment.
        var doubleProductionHours = Manager.Get<ModelManager>().currencyModule.GetDoubleProductionHours();

        StateMachineManager stateMachine = Manager.Get<StateMachineManager>();
        WatchAdForBoostPopUpStateStartParameter parameter = new WatchAdForBoostPopUpStateStartParameter();
        parameter.reason = StatsManager.AdReason.XCRAFT_PAUSE;
        // Both callbacks end by clearing the toggle and the alert icon, so the toggle ends up off
        // whichever callback runs.
        parameter.onReturn = () => { connector.boostToggle.isOn = false; connector.boostAlertIcon.SetActive(false); };
        parameter.onSuccess = delegate (bool success)
        {
            if (success)
            {
                // On success the toggle is locked and the slider spans the full boost in seconds,
                // starting full; 4 hours gives a range of 0 to 14400. The timer end is stored
                // before the rate is recomputed.
                connector.boostToggle.interactable = false;
                connector.boostTimeLeftSlider.maxValue = doubleProductionHours * 3600;
                connector.boostTimeLeftSlider.minValue = 0;
                connector.boostTimeLeftSlider.value = connector.boostTimeLeftSlider.maxValue;
                connector.boostTimeLeftSlider.gameObject.SetActive(true);
                connector.boostTimeLeftText.gameObject.SetActive(true);
                Manager.Get<TimeManager>().SetEndTime(TimeManager.TimerType.PRODUCTION_BOOST, doubleProductionHours);
                // Apply boost
                _currencyManager.UpdateSoftCoinsPerSec();
            }
            // Turn off boost toggle and alert mark anyway.
            connector.boostToggle.isOn = false;
            connector.boostAlertIcon.SetActive(false);
        };

        stateMachine.PushState<WatchAdForBoostPopUpState>(parameter);
    }

    private IEnumerator ShowOfflineCoins()
    {
        // After 2 seconds the offline coins state is pushed only if more than 60 seconds elapsed
        // and at least one generator exists; 45 seconds away, or no generators, shows nothing.
        yield return new WaitForSeconds(2);

        if (_timeManager.elapsedSeconds > 60 && GameController.get.GetGeneratorsCount() > 0)
        {
            Manager.Get<StateMachineManager>().PushState<OfflineCoinsState>();
        }
    }

    public override void FreezeState()
    {
        // Does not call the base; it turns all four toggles off and hides achievements so no panel
        // is left open while frozen.
        connector.upgradesToggle.isOn = false;
        connector.buildingModeToggle.isOn = false;
        connector.eliteUpgradesToggle.isOn = false;
        connector.boostToggle.isOn = false;
        connector.HideAchievementsList();
    }

    public override void UnfreezeState()
    {
        ShowCrosspromo();

        base.UnfreezeState();
    }

    void Update()
    {
        // Unity's per-frame hook, separate from UpdateState: pressing 4 opens the boost popup
        // through the same path as the toggle.
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            ShowBoostWindow(true);
        }
    }

    public override void UpdateState()
    {
        base.UpdateState();
        // The base first advances the banner timer. Then texts and timers refresh, and a video ad
        // and the soft reset tutorial steps are attempted on every update.
        UpdateTexts();

        AdsHandler.TryToShowVideo("gameplay_update");
        _tutorialManager.ConstructSoftResetTutorialSteps();
    }

    private void HideCrosspromo()
    {
        Manager.Get<CrosspromoManager>().DisposeRunningInstance();
    }

    private void ShowCrosspromo()
    {
        Manager.Get<CrosspromoManager>().TryToShowIconAt(Manager.Get<CanvasManager>().canvas, this,
            new Vector2(1f, 0.19f));
    }
}
}
