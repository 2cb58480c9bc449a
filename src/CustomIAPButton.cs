using Common.Managers;
using Gameplay;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Buys productId on click. While enabled it is registered with IAPStoreManager, which hands it
/// the store's answers for its product.
/// </summary>
[RequireComponent(typeof(Button))]
public class CustomIAPButton : MonoBehaviour
{
    public string productId;
    public TMP_Text priceText;
    public TMP_Text messageText;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() => IAPStoreManager.Instance.InitiatePurchase(productId));
    }

    private void OnEnable()
    {
        IAPStoreManager.Instance.AddButton(this);
    }

    private void OnDisable()
    {
        IAPStoreManager.Instance.RemoveButton(this);
    }

    /// <summary>
    /// The store's price text; empty until the store is initialized.
    /// </summary>
    public void UpdateText()
    {
        priceText.text = IAPStoreManager.Instance.GetProduct(productId)?.metadata.localizedPriceString;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Manager.Get<CurrencyManager>().AddHard(Manager.Get<ModelManager>().iapModule.GetIApProductHardValue(productId));

        var promo = IAPStoreManager.Instance.activePromoProductConfig;
        if (promo.isPromoProduct && promo.productId == productId)
        {
            IAPStoreManager.Instance.PromoProductBought();
        }
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// product is null when purchasing was never initialized.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        messageText.text = "Purchase failed: " + reason;
    }
}
