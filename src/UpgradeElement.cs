using Common.Managers;
using Gameplay.Upgrades;
using States;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A generator's soft-upgrade row in the upgrades list. Buying is open once the generator's level
/// reaches the upgrade requirement and the player has the soft coins.
/// </summary>
public class UpgradeElement : MonoBehaviour
{
    public TranslateTextTMPro nameText;
    public TranslateTextTMPro descriptionText;
    public TMP_Text levelText;
    public TMP_Text priceText;
    public Button buyButton;

    private GeneratorConfig _config;

    private void Awake()
    {
        buyButton.onClick.AddListener(OnBuyUpgrade);
    }

    public void Init(GeneratorConfig config)
    {
        _config = config;

        nameText.defaultText = config.generatorNameTranslationDefaultText;
        nameText.translationKey = config.generatorNameTranslationKey;
        nameText.ForceRefresh();
        descriptionText.defaultText = config.upgradeDescriptionTranslationDefaultText;
        descriptionText.translationKey = config.upgradeDescriptionTranslationKey;
        descriptionText.ForceRefresh();

        UpdateElement();
    }

    public void UpdateElement()
    {
        double price = _config.GetSoftUpgradePriceForNextLevel();
        levelText.text = _config.softUpgradeLevel.ToString();
        priceText.text = price.ToFormattedString("0.00");
        // The same two rules GameController.BuyGeneratorSoftUpgrade applies.
        buyButton.interactable = price <= Manager.Get<CurrencyManager>().softCoins && _config.level >= _config.upgradeRequirement;
    }

    private void OnBuyUpgrade()
    {
        GameController.get.BuyGeneratorSoftUpgrade(_config.id);

        GameplayState gameplayState = Manager.Get<StateMachineManager>().currentState as GameplayState;
        if (gameplayState != null)
        {
            gameplayState.getConnector.UpdateUpgradesList();
        }
        UpdateElement();
    }
}
