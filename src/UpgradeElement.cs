using Common.Managers;
using Gameplay.Upgrades;

/// <summary>
/// A generator's soft-upgrade row in the upgrades list. Buying is open once the generator's level
/// reaches the upgrade requirement and the player has the soft coins.
/// </summary>
public class UpgradeElement : GeneratorUpgradeElement
{
    protected override void SetDescription()
    {
        descriptionText.defaultText = config.upgradeDescriptionTranslationDefaultText;
        descriptionText.translationKey = config.upgradeDescriptionTranslationKey;
    }

    public override void UpdateElement()
    {
        double price = config.GetSoftUpgradePriceForNextLevel();
        levelText.text = config.softUpgradeLevel.ToString();
        priceText.text = price.ToFormattedString("0.00");
        // The same two rules GameController.BuyGeneratorSoftUpgrade applies.
        buyButton.interactable = price <= Manager.Get<CurrencyManager>().softCoins && config.level >= config.upgradeRequirement;
    }

    protected override void OnBuyUpgrade()
    {
        GameController.get.BuyGeneratorSoftUpgrade(config.id);
        RefreshList(connector => connector.UpdateUpgradesList());
    }
}
