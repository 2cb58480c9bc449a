/*
 * Sells, for hard coins, an immediate payment of the soft coins that eligible generators would
 * earn over hoursOfTimeWrap hours. The price coefficients are looked up per hour count and wrapped
 * in a TimeWrapHardUpgradeFormula during Awake, and UpdateElement shows the resulting price. The
 * title and description texts are formatted with the hour count. A purchase adds the coins,
 * charges the last shown price, refreshes the gameplay upgrade list when that state is active and
 * logs the item.
 */
using Gameplay.Upgrades;
using Common.Managers;
using UnityEngine;
using UnityEngine.UI;

public class TimeWrapUpgrade : GenericUpgrade
{
    private const string ITEM_ID = "time.wrap.{0}";
	
	[Space]
	public int hoursOfTimeWrap;
	
	public TranslateTextTMPro titleText;
	public TranslateTextTMPro descriptionText;
	
	private TimeWrapHardUpgradeFormula _pFormula;

	public override void Awake()
	{
        base.Awake();
        _pFormula = new TimeWrapHardUpgradeFormula(priceFormula);
	    titleText.AddVisitor(s => s.Formatted(hoursOfTimeWrap));
	    descriptionText.AddVisitor(s => s.Formatted(hoursOfTimeWrap));
	    UpdateElement();
	}
	
    protected override void InitFormulaVariables()
    {
        priceFormula.variable_Base = modelManager.upgradesModule.GetTimeWrapPriceFormulaBase(hoursOfTimeWrap);
        priceFormula.variable_Multiplier = modelManager.upgradesModule.GetTimeWrapPriceFormulaBaseMultiplier(hoursOfTimeWrap);
        priceFormula.variable_A = modelManager.upgradesModule.GetTimeWrapPriceFormulaVariable_A(hoursOfTimeWrap);
        priceFormula.variable_B = modelManager.upgradesModule.GetTimeWrapPriceFormulaVariable_B(hoursOfTimeWrap);
    }

    protected override void OnBuyUpgrade()
    {
        // The reward reflects the incomes and boosts at the moment of purchase, not at the time
        // the price was shown.
        currencyManager.AddSoft(GetTimeWrappedCoins());
        currencyManager.AddHard(-priceFormulaOutput);
        
        var gameplaystate = (Manager.Get<StateMachineManager>().currentState as States.GameplayState);
        if(gameplaystate != null) gameplaystate.getConnector.UpdateUpgradesList();
        
        Manager.Get<StatsManager>().ClickerHardItemBought(ITEM_ID.Formatted(hoursOfTimeWrap));
        UpdateElement();
    }

    private double GetTimeWrappedCoins()
    {
        // For example, 2 hours gives 7200 seconds, so a generator whose income amount is 5 adds
        // 36000.
        var timeWrapSeconds = 3600 * hoursOfTimeWrap;
        var sum = 0d;
        foreach (var genRef in GameController.get.generatorReferences.Values)
        {
            // Generators not yet built (level 0 or below) and those marked not upgradeable add
            // nothing to the sum.
            if(genRef.generator.config.level <= 0) continue;
            if(!genRef.generator.config.upgradeable) continue;
            
            sum += genRef.generator.config.GetIncomeAmount() * timeWrapSeconds;
        }

        return sum;
    }

    public override void UpdateElement()
    {
        if (currencyManager == null)
        {
            return;
        }

        titleText.ForceRefresh();
        priceFormulaOutput = _pFormula.GetOutput();
        priceText.text = priceFormulaOutput.ToFormattedString("0");
        buyButton.interactable = priceFormulaOutput <= currencyManager.hardCoins ? true : false;
    }
}
