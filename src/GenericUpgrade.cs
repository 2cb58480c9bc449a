/*
 * Base for shop upgrade widgets. Awake wires the buy button to OnBuyUpgrade, fetches the currency
 * and model managers, then lets the subclass fill priceFormula's variables. Subclasses overriding
 * Awake must call it first, and they keep priceFormulaOutput as the current price.
 */
using Common.Managers;
using Gameplay;
using Gameplay.Upgrades;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class GenericUpgrade : MonoBehaviour
{
    public TMP_Text priceText;
    public Button buyButton;

    protected CurrencyManager currencyManager;
    protected ModelManager modelManager;

    public GeneralFormula priceFormula = new GeneralFormula();
    protected double priceFormulaOutput;

    public virtual void Awake()
    {
        buyButton.onClick.AddListener(OnBuyUpgrade);
        currencyManager = Manager.Get<CurrencyManager>();
        modelManager = Manager.Get<ModelManager>();
        InitFormulaVariables();
    }
    
    protected abstract void InitFormulaVariables();
    
    // Button callback
    protected abstract void OnBuyUpgrade();
    
    // Handling ui updates, should be called in OnBuyUpgrade and initial in Awake
    public abstract void UpdateElement();
}
