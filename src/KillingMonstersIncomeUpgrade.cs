/*
 * Sells, for hard coins, a raise of a global monster-killing upgrade level. Awake formats the
 * description with secondsUpgrade and refreshes the element. InitFormulaVariables copies the price
 * coefficients from the model's upgrades module. UpdateElement prices the item from the current
 * level. OnBuyUpgrade increments that level, charges the last computed price, refreshes the
 * gameplay upgrade list when that state is active, logs the purchase and recomputes.
 */
using Common.Managers;
using UnityEngine;
using UnityEngine.UI;
using Gameplay.Upgrades;

public class KillingMonstersIncomeUpgrade : GenericUpgrade
{
    private const string ITEM_ID = "killing.monsters.{0}";
	
	[Space]
	public int secondsUpgrade;
	public TranslateTextTMPro descriptionText;
	
	public override void Awake()
	{
	    base.Awake();
	    descriptionText.AddVisitor(s => s.Formatted(secondsUpgrade));
	    UpdateElement();
	}
	
    protected override void InitFormulaVariables()
    {
        priceFormula.variable_Base = modelManager.upgradesModule.GetKillingMonstersIncomePriceFormulaBase();
        priceFormula.variable_Multiplier = modelManager.upgradesModule.GetKillingMonstersIncomePriceFormulaBaseMultiplier();
        priceFormula.variable_A = modelManager.upgradesModule.GetKillingMonstersIncomePriceFormulaVariable_A();
        priceFormula.variable_B = modelManager.upgradesModule.GetKillingMonstersIncomePriceFormulaVariable_B();
    }

    protected override void OnBuyUpgrade()
    {
        GameController.get.killingMonstersHardUpgradeLevel++;
        // Charges priceFormulaOutput as set by the previous UpdateElement, so raising the level
        // first does not change this charge.
        currencyManager.AddHard(-priceFormulaOutput);
        
        var gameplaystate = (Manager.Get<StateMachineManager>().currentState as States.GameplayState);
        if(gameplaystate != null) gameplaystate.getConnector.UpdateUpgradesList();
        
        Manager.Get<StatsManager>().ClickerHardItemBought(ITEM_ID.Formatted(secondsUpgrade));
        UpdateElement();
    }

    public override void UpdateElement()
    {
        if (currencyManager == null)
        {
            return;
        }

        priceFormulaOutput = priceFormula.GetOutput(GameController.get.killingMonstersHardUpgradeLevel);
        priceText.text = priceFormulaOutput.ToFormattedString("0");
        // Buying is enabled only when the price is at most the current hard coin balance.
        buyButton.interactable = priceFormulaOutput <= currencyManager.hardCoins ? true : false;
    }
}
