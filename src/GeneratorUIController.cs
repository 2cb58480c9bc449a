/*
 * Drives a generator's panel, choosing each frame between a production view and two purchase
 * views, and runs the buy button's repeat-purchase loop. Outside building mode the production
 * panel shows level, income and a slider filling toward one income unit. In building mode, the
 * panel shown depends on whether soft coins cover the next level's price. Holding the buy button
 * runs SmoothBuyUpgrade, which buys, refreshes texts and reschedules itself after a delay read
 * from smoothBuyOut. Releasing the button or leaving the purchasable view stops that loop. Init
 * must run before Update does anything.
 */
using System.Collections;
using Common.GameUI;
using Common.Managers;
using Gameplay.Upgrades;
using Gameplay.Upgrades.Generator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GeneratorUIController : MonoBehaviour
{
    [Header("Canvas Elements:")]
    public CanvasMode canvasMode;

    [Header("Production Mode")]
    public GameObject productionModeContent;
    public TMP_Text productionModeLevelText;
    public Slider productionModeSlider;
    public TMP_Text productionModeIncomeText;
    
    [Header("Available To Purchase Mode")] 
    public GameObject availableToPurchaseModeContent;
    public TMP_Text availableToPurchaseModeLevelText;
    public TMP_Text availableToPurchaseModePriceText;
    public SimpleRepeatButton buyButton;
    
    [Header("Not Available To Purchase Mode")]
    public GameObject notAvailableToPurchaseModeContent;
    public TMP_Text notAvailableToPurchaseModeLevelText;
    public TMP_Text notAvailableToPurchaseModePriceText;

    /// <summary>
    /// Grows by one frame's deltaTime per purchase in the held loop and is reset to 0 whenever the
    /// loop is stopped. It is the input to smoothBuyOut.
    /// </summary>
    private float _upgradePressTimer;
    
    private Coroutine _buyOutCoroutine;

    private float _buyOutDelay = 1f;
    /// <summary>
    /// Maps _upgradePressTimer to the wait between purchases. With the default linear curve, a
    /// timer of 0.5 gives a 0.5 second wait.
    /// </summary>
    public AnimationCurve smoothBuyOut = AnimationCurve.Linear(0,0,1,1);

    private Generator _generator;
    private CurrencyManager _currencyManager;

    private double _currentPrice;
    private double _currentIncome;
    
    private void Awake()
    {
        buyButton.onFingerDown = fingerId =>
        {
            // The delay is read before the first purchase, because the coroutine buys immediately
            // and waits only afterwards.
            _buyOutDelay = smoothBuyOut.Evaluate(_upgradePressTimer);
            _buyOutCoroutine = StartCoroutine(SmoothBuyUpgrade());
        };
        buyButton.onFingerUp = fingerId =>
        {
            // Each pass replaces _buyOutCoroutine with its successor, so this stops the pass that
            // is currently waiting.
            if (_buyOutCoroutine != null)
            {
                _upgradePressTimer = 0;
                StopCoroutine(_buyOutCoroutine);
            }
        };
    }

    public void Init(string generatorId)
    {
        _generator = GameController.get.generatorReferences[generatorId].generator;
        _currencyManager = Manager.Get<CurrencyManager>();
        UpdateTexts();
    }

    void Update()
    {
        if (_generator == null)
            return;
        
        if (!GameController.get.buildingMode)
        {
            canvasMode = CanvasMode.Production;
        }
        else
        {
            _currentPrice = _generator.config.GetGeneratorPriceForNextLevel();
            // A price equal to the balance counts as affordable. A price of 100 with 100 coins
            // shows AvailableToPurchase, and with 99 coins shows NotAvailableToPurchase.
            if (_currentPrice <= _currencyManager.softCoins)
                canvasMode = CanvasMode.AvailableToPurchase;
            else
                canvasMode = CanvasMode.NotAvailableToPurchase;
        }

        switch (canvasMode)
        {
            case CanvasMode.Production:
                UpdateProduction();
                break;
            case CanvasMode.AvailableToPurchase:
                UpdateAvailableToPurchase();
                break;
            case CanvasMode.NotAvailableToPurchase:
                UpdateNotAvailableToPurchase();
                break;
        }
    }

    private void UpdateProduction()
    {
        // A generator at level 0 shows no panel at all while in production mode.
        if (_generator.config.level == 0)
        {
            if (availableToPurchaseModeContent.activeSelf)
                availableToPurchaseModeContent.SetActive(false);
            
            if (notAvailableToPurchaseModeContent.activeSelf)
                notAvailableToPurchaseModeContent.SetActive(false);
            
            if (productionModeContent.activeSelf)
                productionModeContent.SetActive(false);

            return;
        }
        
        // Setup runs only on the frame the production panel is switched on. A buy loop still
        // running from building mode is stopped there, and the purchase panel's scale is restored.
        if (!productionModeContent.activeSelf)
        {
            availableToPurchaseModeContent.SetActive(false);
            notAvailableToPurchaseModeContent.SetActive(false);
            productionModeContent.SetActive(true);
            
            if (_buyOutCoroutine != null)
            {
                _upgradePressTimer = 0;
                availableToPurchaseModeContent.transform.localScale = Vector3.one;
                StopCoroutine(_buyOutCoroutine);
            }
        }
        
        _currentIncome = _generator.config.GetIncomeAmount();
        
        productionModeLevelText.text = _generator.config.level.ToString();
        productionModeSlider.maxValue = (float) _currentIncome;
        // Fills by income / speed per second, so it reaches maxValue after speed seconds. Income
        // 10 and speed 2 add 5 per second. BuildingGeneratorVisualization sets it back to 0 on
        // payout.
        productionModeSlider.value += (float)_currentIncome / _generator.config.speed * Time.deltaTime;
        productionModeIncomeText.text = _currentIncome.ToFormattedString("0.00");  
    }
    
    private void UpdateAvailableToPurchase()
    {
        if (buyButton.pressed)
        {
            // Keeps the delay in step with the curve while the button is held, so the loop's next
            // wait uses the updated value.
            _buyOutDelay = smoothBuyOut.Evaluate(_upgradePressTimer);
        }
        
        // Texts here are written only on entry. While the panel stays open, UpdateTexts in the buy
        // loop keeps them current.
        if (availableToPurchaseModeContent.activeSelf)
        {
            return;
        }
        
        availableToPurchaseModeContent.SetActive(true);
        notAvailableToPurchaseModeContent.SetActive(false);
        productionModeContent.SetActive(false);
        
        availableToPurchaseModeLevelText.text = _generator.config.level.ToString();
        availableToPurchaseModePriceText.text = _currentPrice.ToFormattedString("0.00");
    }
    
    private void UpdateNotAvailableToPurchase()
    {
        if (notAvailableToPurchaseModeContent.activeSelf)
        {
            return;
        }
        
        // Losing affordability mid-hold stops the buy loop before it can attempt another purchase.
        if (_buyOutCoroutine != null)
        {
            _upgradePressTimer = 0;
            availableToPurchaseModeContent.transform.localScale = Vector3.one;
            StopCoroutine(_buyOutCoroutine);
        }
        
        availableToPurchaseModeContent.SetActive(false);
        notAvailableToPurchaseModeContent.SetActive(true);
        productionModeContent.SetActive(false);
        
        notAvailableToPurchaseModeLevelText.text = _generator.config.level.ToString();
        notAvailableToPurchaseModePriceText.text = _currentPrice.ToFormattedString("0.00");
    }

    IEnumerator SmoothBuyUpgrade()
    {
        GameController.get.BuyGenerator(_generator.config.id);
        UpdateTexts();

        // Adds a single frame's deltaTime per purchase, so the timer tracks purchases made rather
        // than time held.
        _upgradePressTimer += Time.deltaTime;
        
        yield return new WaitForSeconds(_buyOutDelay);
        
        _buyOutCoroutine = StartCoroutine(SmoothBuyUpgrade());
    }

    private void UpdateTexts()
    {
        var levelText = _generator.config.level.ToString();
        _currentPrice = _generator.config.GetGeneratorPriceForNextLevel();
        var priceText = _currentPrice.ToFormattedString("0.00");

        productionModeLevelText.text = levelText;
        availableToPurchaseModeLevelText.text = levelText;
        availableToPurchaseModePriceText.text = priceText;
        notAvailableToPurchaseModeLevelText.text = levelText;
        notAvailableToPurchaseModePriceText.text = priceText;
    }
    
    public enum CanvasMode
    {
        Production, // we buy it and it's in production mode (always when we didn't start to places buildings)
        AvailableToPurchase, // in place buildings mode (green label and green button)
        NotAvailableToPurchase // in place buildings mode (red label and red button)
    }
}
