/*
 * Developer panel whose button layout follows DeveloperModeBehaviour's isDeveloper flag, checked
 * every frame. Repeat buttons add currency or mine-shaft levels on every frame they are held.
 * Click buttons grant six hours of soft income, reset progress through CurrencyManager, or toggle
 * the tap generator's auto tap.
 */
using Common.Behaviours;
using Common.GameUI;
using Common.Managers;
using Gameplay.Upgrades;
using Gameplay.Upgrades.GeneratorVisualization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DevModeController : MonoBehaviour
{
    public GameObject buttonsLayout;

    [Space]
    public SimpleRepeatButton addSoftButton;

    public SimpleRepeatButton addHardButton;
    public SimpleRepeatButton addEliteButton;
    public SimpleRepeatButton addMineShaftLevelButton;

    public Button timeWraph6hButton;
    public Button resetAllProgressButton;

    public Button autoTapButton;

    private CurrencyManager _currencyManager;
    private bool autoTappingEnabled = false;

    private void Awake()
    {
        _currencyManager = Common.Managers.Manager.Get<CurrencyManager>();
        timeWraph6hButton.onClick.AddListener(TimeWrap);
        resetAllProgressButton.onClick.AddListener(ResetProgress);
        autoTapButton.onClick.AddListener(ToggleAutoTapping);
    }

    private void TimeWrap()
    {
        _currencyManager.AddSoft(GetTimeWrappedCoins());
    }

    private void ResetProgress()
    {
        _currencyManager.ResetProgress();
    }

    private void ToggleAutoTapping()
    {
        GeneratorReferences reference = GameController.get.generatorReferences["TapGenerator"];
        TapGeneratorVisualization genVisualization = reference.visualizationConfig.generatorPositionHolder.GetComponentInChildren<TapGeneratorVisualization>();
        genVisualization.ToggleAutoTap();
        // This flag only mirrors the toggles made here for the button label. Because it starts
        // false, the label assumes auto tap starts off.
        autoTappingEnabled = !autoTappingEnabled;
        var onOff = autoTappingEnabled == false ? "OFF" : "ON";
        autoTapButton.GetComponentInChildren<TMP_Text>().text = "Auto Tap {0}".Formatted(onOff);
    }

    double GetTimeWrappedCoins()
    {
        double wrappedCoins = 0;
        foreach (GeneratorReferences generatorRef in GameController.get.generatorReferences.Values)
        {
            // Generators at level 0 or below, and generators that are not upgradeable, add
            // nothing.
            if (generatorRef.generator.config.level <= 0) continue;
            if (!generatorRef.generator.config.upgradeable) continue;
            // 21600 is the number of seconds in six hours, matching the button's name.
            wrappedCoins += generatorRef.generator.config.GetIncomeAmount() * 21600;
        }
        return wrappedCoins;
    }

    private void Update()
    {
        // SetActive is called only when the state differs, not every frame.
        if (buttonsLayout.activeSelf != DeveloperModeBehaviour.get.isDeveloper)
        {
            buttonsLayout.SetActive(DeveloperModeBehaviour.get.isDeveloper);
        }

        // The amounts apply per frame while the button is held. At 60 frames per second that is
        // 600000 soft per second.
        if (addSoftButton.pressed)
        {
            _currencyManager.AddSoft(10000);
        }
        if (addHardButton.pressed)
        {
            _currencyManager.AddHard(100);
        }
        if (addEliteButton.pressed)
        {
            _currencyManager.AddElite(100);
        }
        if (addMineShaftLevelButton.pressed)
        {
            GameController.get.mineShaftLevel++;
        }
    }
}
