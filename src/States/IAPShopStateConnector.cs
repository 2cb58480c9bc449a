/*
 * Gives the IAP shop state its row prefab, the row container, and a return button whose clicks
 * reach onReturnButtonClicked when it is set.
 */
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
  public class IAPShopStateConnector : UIConnector
  {
    public GameObject iapElement;
    public Transform iapElementsContent;
    public Button returnButton;

    public delegate void OnButtonClicked();

    public OnButtonClicked onReturnButtonClicked;

    void Awake()
    {
      returnButton.onClick.AddListener(() =>
      {
        if (onReturnButtonClicked != null)
          onReturnButtonClicked();
      });
    }
  }
}
