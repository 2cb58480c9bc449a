using Common.Managers;
using Gameplay;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One shop row: the product's icon, the rubies it gives and its purchase button.
/// </summary>
public class IAPElement : MonoBehaviour
{
    public Image productIcon;
    public TMP_Text valueText;
    public CustomIAPButton purchaseButton;

    public void Init(IAPStoreManager.IAPProductConfig config)
    {
        productIcon.sprite = config.productIcon;
        valueText.text = Manager.Get<ModelManager>().iapModule.GetIApProductHardValue(config.productId).ToString();
        purchaseButton.productId = config.productId;
        purchaseButton.UpdateText();
    }

    // The shop adds fresh rows each time it opens, so a row goes when the shop closes.
    private void OnDisable()
    {
        Destroy(gameObject);
    }
}
