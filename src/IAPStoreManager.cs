/*
 * Connects Unity IAP to the game and runs a rotating promo offer. Init sets the static instance,
 * loads the product catalog and starts UnityPurchasing.Initialize, which reports back later
 * through OnInitialized or OnInitializeFailed. Purchase results go first to the first active
 * CustomIAPButton whose productId matches, then to the single registered IAPListener; if neither
 * exists, the purchase is left Pending. Products from productConfigs are split into normal and
 * promo sets. Only one promo is active at a time, and its normal counterpart (the id with "promo."
 * replaced by "normal.") is hidden from the shop until the promo is bought or replaced.
 */
using System.Collections.Generic;
using Common.Managers;
using Common.Utils;
using Gameplay;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPStoreManager : Common.Managers.Manager, IStoreListener {

	/// <summary>
	/// productId, isPromoProduct, value and productIcon are set in the inspector; the two hidden
	/// flags are runtime state set by the promo methods.
	/// </summary>
	[System.Serializable]
	public class IAPProductConfig {
		public string productId;
		public bool isPromoProduct;
		public int value;
		public Sprite productIcon;

		[HideInInspector] public bool productBought;
		[HideInInspector] public bool productEnabledInShop;
	}
		
	#region Fields
	public IAPProductConfig[] productConfigs;
	/// <summary>
	/// Both maps are keyed by productId and filled in Init; a repeated id throws in Dictionary.Add.
	/// </summary>
	public Dictionary<string, IAPProductConfig> normalProducts = new Dictionary<string, IAPProductConfig>();
	public Dictionary<string, IAPProductConfig> promoProducts = new Dictionary<string, IAPProductConfig>();
	/// <summary>
	/// Holds the promo currently on offer. It is never assigned when there are no promo products.
	/// </summary>
	public IAPProductConfig activePromoProductConfig;
	
	private static IAPStoreManager _instance;
	private ProductCatalog _catalog;

	private IAPListener _listener;
	private List<CustomIAPButton> _activeButtons = new List<CustomIAPButton>();

	private IStoreController _controller;
	private IExtensionProvider _extensions;
	#endregion

	#region Properties
	public static IAPStoreManager Instance { get { return _instance; } }
	public IStoreController StoreController { get { return _controller; } }
	public IExtensionProvider ExtensionProvider { get { return _extensions; } }
	#endregion

	#region Public Methods
	/// <summary>
	/// Scans the catalog in order, so it needs Init to have loaded _catalog first.
	/// </summary>
	public bool HasProductInCatalog(string productId) {
		foreach (ProductCatalogItem item in _catalog.allProducts) {
			if (item.id == productId) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns null until OnInitialized has supplied the controller, and for a null or empty id.
	/// </summary>
	public Product GetProduct(string productId) {
		if (_controller != null && _controller.products != null && !string.IsNullOrEmpty(productId)) {
			return _controller.products.WithID(productId);
		}
		return null;
	}

	public void AddButton(CustomIAPButton button) {
		_activeButtons.Add(button);
	}

	public void RemoveButton(CustomIAPButton button) {
		_activeButtons.Remove(button);
	}

	/// <summary>
	/// Keeps only the newest listener; an earlier listener is replaced after the warning.
	/// </summary>
	public void AddListener(IAPListener listener) {
		if (_listener != null) {
			Debug.LogWarning("There is more than one active IAPListener. " +
							 "Only the most recent IAPListener will receive purchase events.");
		}

		_listener = listener;
	}

	public void RemoveListener(IAPListener listener) {
		// Clears the listener only if it is the one registered, so removing an old listener does
		// not drop a newer one.
		if (_listener == listener) {
			_listener = null;
		}
	}

	public void InitiatePurchase(string productId) {
		// Before initialization, each active button for this product receives a failure with a
		// null product. After that, the result arrives asynchronously through ProcessPurchase or
		// OnPurchaseFailed.
		if (_controller == null) {
			Debug.LogError("Purchase failed because Purchasing was not initialized correctly");
			foreach (CustomIAPButton button in _activeButtons) {
				if (button.productId == productId) {
					button.OnPurchaseFailed(null, PurchaseFailureReason.PurchasingUnavailable);
				}
			}
			return;
		}

		_controller.InitiatePurchase(productId);
	}
	#endregion
	
	#region IStoreListener
	/// <summary>
	/// Unity IAP calls this when initialization succeeds; buttons created earlier refresh their
	/// text now that the controller exists.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		_controller = controller;
		_extensions = extensions;
		foreach (CustomIAPButton button in _activeButtons) {
			button.UpdateText();
		}
	}

	public void OnInitializeFailed(InitializationFailureReason error) {
		Debug.LogError(string.Format("Purchasing failed to initialize. Reason: {0}", error));
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
		// Only the first matching button is consulted, and its result is returned as is.
		foreach (CustomIAPButton button in _activeButtons) {
			if (button.productId == e.purchasedProduct.definition.id) {
				return button.ProcessPurchase(e);
			}
		}
		if (_listener != null) {
			return _listener.ProcessPurchase(e);
		} else {
			Debug.LogWarning("Purchase not correctly processed for product \"" +
							 e.purchasedProduct.definition.id + "\". Add an active CustomIAPButton " +
							 "to process this purchase, or add an IAPListener to " +
							 "receive any unhandled purchase events.");
			// Pending leaves the transaction unfinished in Unity IAP, so the purchase is not
			// completed.
			return PurchaseProcessingResult.Pending;
		}
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) {
		// Stops at the first matching button, so the listener never sees failures that a button
		// handled.
		foreach (CustomIAPButton button in _activeButtons) {
			if (button.productId == product.definition.id) {
				button.OnPurchaseFailed(product, reason);
				return;
			}
		}
		if (_listener != null) {
			_listener.OnPurchaseFailed(product, reason);
		} else {
			Debug.LogWarning("Failed purchase not correctly handled for product \"" + 
							 product.definition.id + "\". Add an active CustomIAPButton " +
							 "to handle this failure, or add an IAPListener to " +
							 "receive any unhandled purchase failures.");
		}
	}
	#endregion

	#region Manager
	/// <summary>
	/// Initialize is asynchronous, so the promo setup below runs without a controller and does not
	/// depend on one.
	/// </summary>
	public override void Init() {
		_instance = this;
		
		_catalog = ProductCatalog.LoadDefaultCatalog();

		var module = StandardPurchasingModule.Instance();
		module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;		
		var builder = ConfigurationBuilder.Instance(module);

		IAPConfigurationHelper.PopulateConfigurationBuilder(ref builder, _catalog);

		UnityPurchasing.Initialize(this, builder);

		ConstructPromoProducts();
		LoadActivePromoProduct();
	}

	/// <summary>
	/// Normal products start visible in the shop, and promo products start hidden.
	/// </summary>
	private void ConstructPromoProducts() {
		foreach (IAPProductConfig config in productConfigs) {
			if (config.isPromoProduct) {
				config.productEnabledInShop = false;
				promoProducts.Add(config.productId, config);
			} else {
				config.productEnabledInShop = true;
				normalProducts.Add(config.productId, config);
			}
		}
	}

	/// <summary>
	/// With no stored id or an expired IAP_PROMO timer, a new promo is chosen. Otherwise, if the
	/// stored id is "promo.x" and it is not bought, "normal.x" is hidden. Both ids must still exist
	/// in the two maps.
	/// </summary>
	private void LoadActivePromoProduct() {
		if (promoProducts.Count == 0) {
			return;
		}
		System.TimeSpan timeLeft = Manager.Get<TimeManager>().GetTimeLeftFor(TimeManager.TimerType.IAP_PROMO);
		string key = PlayerPrefs.GetString("active.promo.product.id", string.Empty);
		if (key.IsNullOrEmpty() || timeLeft.TotalSeconds <= 0) {
			SetNewPromoProduct();
		} else {
			key = PlayerPrefs.GetString("active.promo.product.id", string.Empty);
			bool bought = PlayerPrefs.GetString("active.promo.product.bought", "false").ToBool(false);

			if (!bought) {
				string normalProductKey = key.Replace("promo.", "normal.");
				normalProducts[normalProductKey].productEnabledInShop = false;
			}
			activePromoProductConfig = promoProducts[key];
			activePromoProductConfig.productBought = bought;
		}
	}

	/// <summary>
	/// The previous promo's normal product returns to the shop before a random promo is picked. The
	/// new id and a false bought flag are written to prefs at once, and the promo timer restarts
	/// from iapModule's setting.
	/// </summary>
	public void SetNewPromoProduct() {
		string normalProductKey;
		if (!activePromoProductConfig.productId.IsNullOrEmpty()) {
			normalProductKey = activePromoProductConfig.productId.Replace("promo.", "normal.");
			normalProducts[normalProductKey].productEnabledInShop = true;
		}

		string randomKey = Misc.Random(promoProducts).Key;
		normalProductKey = randomKey.Replace("promo.", "normal.");
		normalProducts[normalProductKey].productEnabledInShop = false;

		PlayerPrefs.SetString("active.promo.product.id", randomKey);
		PlayerPrefs.SetString("active.promo.product.bought", "false");

		float timeSetting = Manager.Get<ModelManager>().iapModule.GetIAPPromoTimer();
		Manager.Get<TimeManager>().SetEndTime(TimeManager.TimerType.IAP_PROMO, timeSetting);

		activePromoProductConfig = promoProducts[randomKey];
		activePromoProductConfig.productBought = false;
	}

	/// <summary>
	/// The promo stays active with productBought true, and its normal counterpart shows in the shop
	/// again.
	/// </summary>
	public void PromoProductBought() {
		string key = activePromoProductConfig.productId.Replace("promo.", "normal.");
		normalProducts[key].productEnabledInShop = true;
		activePromoProductConfig.productBought = true;
	}

	/// <summary>
	/// Stores the bool with ToString ("True"/"False"); LoadActivePromoProduct reads it back through
	/// ToBool.
	/// </summary>
	private void SavePrefs() {
		PlayerPrefs.SetString("active.promo.product.id", activePromoProductConfig.productId);
		PlayerPrefs.SetString("active.promo.product.bought", activePromoProductConfig.productBought.ToString());
	}
	#endregion

	#region Monobehaviours
	private void OnApplicationPause(bool paused) {
		if (paused) {
			SavePrefs();
		}
	}

	private void OnApplicationQuit() {
		SavePrefs();
	}
	#endregion
}
