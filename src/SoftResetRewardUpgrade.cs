/*
 * Sells, for hard coins, the elite currency amount a soft reset would currently yield. Its price
 * comes from a SoftResetHardUpgradeFormula that Awake builds from priceFormula, so UpdateElement
 * prices the item only once Awake has run. A purchase adds the reward, charges the last shown
 * price, refreshes the gameplay upgrade list when that state is active, logs the item and
 * recomputes the price.
 */
using Gameplay.Upgrades;
using Common.Managers;
using UnityEngine.UI;

public class SoftResetRewardUpgrade : GenericUpgrade
{
    private const string ITEM_ID = "soft.reset.reward";
    
    private SoftResetHardUpgradeFormula _pFormula;

    public override void Awake()
    {
        base.Awake();
        _pFormula = new SoftResetHardUpgradeFormula(priceFormula);
        UpdateElement();
    }
    
    protected override void InitFormulaVariables()
    {
        priceFormula.variable_Base = modelManager.upgradesModule.GetSoftResetRewardItemPriceFormulaBase();
        priceFormula.variable_Multiplier = modelManager.upgradesModule.GetSoftResetRewardItemPriceFormulaBaseMultiplier();
        priceFormula.variable_A = modelManager.upgradesModule.GetSoftResetRewardItemPriceFormulaVariable_A();
        priceFormula.variable_B = modelManager.upgradesModule.GetSoftResetRewardItemPriceFormulaVariable_B();
    }

    protected override void OnBuyUpgrade()
    {
        currencyManager.AddElite(currencyManager.GetSoftResetOutput());
        currencyManager.AddHard(-priceFormulaOutput);
        
        var gameplaystate = (Manager.Get<StateMachineManager>().currentState as States.GameplayState);
        if(gameplaystate != null) gameplaystate.getConnector.UpdateUpgradesList();
        
        Manager.Get<StatsManager>().ClickerHardItemBought(ITEM_ID);
        UpdateElement();
    }

    public override void UpdateElement()
    {
        if (currencyManager == null)
        {
            return;
        }

        // Unlike the level-based items, this passes no argument, so the price is whatever the
        // wrapped formula derives on its own.
        priceFormulaOutput = _pFormula.GetOutput();
        priceText.text = priceFormulaOutput.ToFormattedString("0");
        buyButton.interactable = priceFormulaOutput <= currencyManager.hardCoins ? true : false;
    }
}
