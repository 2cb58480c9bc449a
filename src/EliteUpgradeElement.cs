using Common.Managers;
using Gameplay.Upgrades;
using States;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A generator's elite-upgrade row. Buying is open once the generator is bought and the player has
/// the elite coins.
/// </summary>
public class EliteUpgradeElement : MonoBehaviour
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
        descriptionText.defaultText = config.eliteUpgradeDescriptionTranslationDefaultText;
        descriptionText.translationKey = config.eliteUpgradeDescriptionTranslationKey;
        descriptionText.ForceRefresh();

        UpdateElement();
    }

    public void UpdateElement()
    {
        double price = _config.GetEliteUpgradePriceForNextLevel();
        levelText.text = _config.eliteUpgradeLevel.ToString();
        priceText.text = price.ToFormattedString("0");
        // The same two rules GameController.BuyGeneratorEliteUpgrade applies.
        buyButton.interactable = price <= Manager.Get<CurrencyManager>().eliteCoins && _config.level > 0;
    }

    private void OnBuyUpgrade()
    {
        GameController.get.BuyGeneratorEliteUpgrade(_config.id);

        GameplayState gameplayState = Manager.Get<StateMachineManager>().currentState as GameplayState;
        if (gameplayState != null)
        {
            gameplayState.getConnector.UpdateEliteUpgradesList();
        }
        UpdateElement();
    }
}
