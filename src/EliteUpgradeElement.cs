using Common.Managers;
using Gameplay.Upgrades;

/// <summary>
/// A generator's elite-upgrade row. Buying is open once the generator is bought and the player has
/// the elite coins.
/// </summary>
public class EliteUpgradeElement : GeneratorUpgradeElement
{
    protected override void SetDescription()
    {
        descriptionText.defaultText = config.eliteUpgradeDescriptionTranslationDefaultText;
        descriptionText.translationKey = config.eliteUpgradeDescriptionTranslationKey;
    }

    public override void UpdateElement()
    {
        double price = config.GetEliteUpgradePriceForNextLevel();
        levelText.text = config.eliteUpgradeLevel.ToString();
        priceText.text = price.ToFormattedString("0");
        // The same two rules GameController.BuyGeneratorEliteUpgrade applies.
        buyButton.interactable = price <= Manager.Get<CurrencyManager>().eliteCoins && config.level > 0;
    }

    protected override void OnBuyUpgrade()
    {
        GameController.get.BuyGeneratorEliteUpgrade(config.id);
        RefreshList(connector => connector.UpdateEliteUpgradesList());
    }
}
