/*
 * Shop item that raises the global income upgrade level for hard currency. Its price is
 * priceFormula, configured from the upgrades module, evaluated at the current level. Buying
 * increments the level, deducts the cached price, refreshes the upgrade list when the gameplay
 * state is active, logs a stats event and re-prices.
 */
using Common.Managers;
using Common.Utils;
using Gameplay.Upgrades;
using States;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Manager = Common.Managers.Manager;

public class GlobalIncomeUpgrade : GenericUpgrade
{
    /// <summary>
    /// Filled with increaseByPrecentage to name the item in stats.
    /// </summary>
    const string ITEM_ID = "global.income.{0}";
    
    [Space] public int increaseByPrecentage;
    public TranslateTextTMPro descriptionText;
    
    public override void Awake()
    {
        base.Awake();
        // The description's translated text is formatted with the percentage.
        descriptionText.AddVisitor((s) => s.Formatted(increaseByPrecentage));
        UpdateElement();
    }

    protected override void InitFormulaVariables()
    {
        priceFormula.variable_Base = modelManager.upgradesModule.GetHardGlobalIncomePriceFormulaBase();
        priceFormula.variable_Multiplier = modelManager.upgradesModule.GetHardGlobalIncomePriceFormulaBaseMultiplier();
        priceFormula.variable_A = modelManager.upgradesModule.GetHardGlobalIncomePriceFormulaVariable_A();
        priceFormula.variable_B = modelManager.upgradesModule.GetHardGlobalIncomePriceFormulaVariable_B();
    }

    /// <summary>
    /// The deducted price is the one UpdateElement last computed for the old level; UpdateElement
    /// at the end recomputes it for the new level. Affordability is left to the button's
    /// interactable state.
    /// </summary>
    protected override void OnBuyUpgrade()
    {
        GameController.get.globalIncomeHardUpgradeLevel += 1;
        
        currencyManager.AddHard(-priceFormulaOutput);
        
        var gameplayState = Manager.Get<StateMachineManager>().currentState as GameplayState;
        if (gameplayState != null)
            gameplayState.getConnector.UpdateUpgradesList();

        Manager.Get<StatsManager>().ClickerHardItemBought(ITEM_ID.Formatted(increaseByPrecentage));

        UpdateElement();
    }

    public override void UpdateElement()
    {
        // Skips any call made before base Awake has fetched the managers.
        if (currencyManager == null)
            return;
        
        priceFormulaOutput = priceFormula.GetOutput(GameController.get.globalIncomeHardUpgradeLevel);
        priceText.text = priceFormulaOutput.ToFormattedString("0");
        
        // The button is enabled when the price is at most the hard balance, so an exact balance
        // can buy.
        if (priceFormulaOutput <= currencyManager.hardCoins)
            buyButton.interactable = true;
        else
        {
            buyButton.interactable = false;
        }
    }
}
