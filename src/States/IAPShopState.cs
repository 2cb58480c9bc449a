/*
 * Runs the in-app purchase shop as a state with no background, overlay or automatic ads. On start
 * it wires the return button to pop the state, records the opening, resets the time scale to 1,
 * fills the product list, and may push a rate-us prompt on top.
 */
using Common.Managers;
using Common.Managers.States;
using Common.Utils;
using Gameplay;
using UnityEngine;
using UnityEngine.Purchasing;

namespace States
{
  public class IAPShopState : ClickerUIState<IAPShopStateConnector>
  {
    protected override bool hasBackground
    {
      get { return false; }
    }

    protected override bool hasBackgroundOverlay
    {
      get { return false; }
    }

    protected override bool autoShowAds
    {
      get { return false; }
    }

    override public void StartState(StartParameter parameter)
    {
      base.StartState(parameter);
      connector.onReturnButtonClicked = () =>
      {
        Manager.Get<StateMachineManager>().PopState();
      };

      Manager.Get<StatsManager>().IAPShopOpened();

      TimeScaleHelper.value = 1;

      InitIAPElements();

      ShowRateUsIfNeeded();
    }

    private void ShowRateUsIfNeeded()
    {
      // Reads the counter from PlayerPrefs, with 0 when the key is absent; the model decides from
      // it whether the prompt is due.
      var timeSinceStartup = PlayerPrefs.GetInt("timeSinceStartup", 0);
      if(Manager.Get<ModelManager>().timeBasedRateUs.HasToShowRateReminder(timeSinceStartup))
      {
        Manager.Get<StateMachineManager>().PushState<RateUsState>(null);
      }
    }

    private void InitIAPElements()
    {
      var normalProducts = IAPStoreManager.Instance.normalProducts;
      GameObject iapElementGO;

      foreach (var normalProduct in normalProducts)
      {
        if (!normalProduct.Value.productEnabledInShop)
          continue;
        iapElementGO = Instantiate(connector.iapElement, connector.iapElementsContent, false);
        iapElementGO.GetComponent<IAPElement>().Init(normalProduct.Value);
      }

      // The active promo product is added after all normal products and skipped once bought; it is
      // not filtered by productEnabledInShop.
      var promoProductConfig = IAPStoreManager.Instance.activePromoProductConfig;
      if (promoProductConfig.productBought)
        return;
      iapElementGO = Instantiate(connector.iapElement, connector.iapElementsContent, false);
      iapElementGO.GetComponent<IAPElement>().Init(promoProductConfig);
      
    }
  }
}
