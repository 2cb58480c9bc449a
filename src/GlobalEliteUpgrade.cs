/*
 * Elite-coin upgrade that raises GameController's global income upgrade level. Its price formula
 * takes its parameters from the upgrades module and is evaluated at the current level. Buying
 * raises the level, deducts the price, refreshes the elite upgrades list when the current state is
 * GameplayState, records a stat, then recomputes the next price and the button state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Gameplay.Upgrades;
using States;
using Common.Managers;
using Common;

public class GlobalEliteUpgrade : GenericUpgrade
{
    /// <summary>
    /// Stat identifier filled with the percentage. For example, 25 gives
    /// "global.income.upgrade.25".
    /// </summary>
    const string ITEM_ID = "global.income.upgrade.{0}";
    public TranslateTextTMPro descriptionText;
    public float increaseGlobalIncomeByPrecentage = 25f;

    public override void Awake()
    {
        base.Awake();
        descriptionText.AddVisitor((string s) =>
        {
            return s.Formatted(increaseGlobalIncomeByPrecentage);
        });
        UpdateElement();
    }

    protected override void InitFormulaVariables()
    {
        priceFormula.variable_Base = modelManager.upgradesModule.GetEliteGlobalIncomePriceFormulaBase();
        priceFormula.variable_Multiplier = modelManager.upgradesModule.GetEliteGlobalIncomePriceFormulaBaseMultiplier();
        priceFormula.variable_A = modelManager.upgradesModule.GetEliteGlobalIncomePriceFormulaVariable_A();
        priceFormula.variable_B = modelManager.upgradesModule.GetEliteGlobalIncomePriceFormulaVariable_B();
    }

    protected override void OnBuyUpgrade()
    {
        // The level rises before payment, but priceFormulaOutput still holds the price for the old
        // level from the last UpdateElement, so that is the amount charged.
        GameController.get.globalIncomeEliteUpgradeLevel++;
        currencyManager.AddElite(-priceFormulaOutput);
        GameplayState clickerUIState = Manager.Get<Common.Managers.StateMachineManager>().currentState as GameplayState;
        if (clickerUIState != null)
        {   
            clickerUIState.getConnector.UpdateEliteUpgradesList();
        }
        
        Manager.Get<Common.Managers.StatsManager>().ClickerEliteUpgradeBought(ITEM_ID.Formatted(increaseGlobalIncomeByPrecentage));
        UpdateElement();
    }

    public override void UpdateElement()
    {
        priceFormulaOutput = priceFormula.GetOutput(GameController.get.globalIncomeEliteUpgradeLevel);
        priceText.text = priceFormulaOutput.ToFormattedString("0");
        // Equal balance is enough to buy.
        if (priceFormulaOutput <= currencyManager.eliteCoins)
        {
            buyButton.interactable = true;
        }
        else
        {
            buyButton.interactable = false;
        }
    }
}
