/*
 * Registers a promo timer default, plus one value per store product taken from the IAPStoreManager
 * passed to the constructor. It reads both back by key. Each product key is built from the product
 * id, so the same id must be used when registering and when reading.
 */
using Common.Managers;
using Common.Model;

using UnityEngine;
using UnityEngine.Purchasing;

namespace Common
{
	namespace Managers
	{
		public class IAPModule : ModelModule
		{
			private readonly IAPStoreManager _iapStoreManager;
			#region KeysGeneratingMethods
			private string keyIAPPromoTimer()                                         { return "iap.promo.timer";                   }
			private string keyIAPProductHardValue(string productId)              { return "iap.product.id.{0}".Formatted(productId); }
			#endregion

			public IAPModule(IAPStoreManager iapStoreManager)
			{
				_iapStoreManager = iapStoreManager;
			}
					
			public override void FillModelDescription(Common.Model.ModelDescription descriptions)
			{
				descriptions.AddDescription(keyIAPPromoTimer(),                                            2f);
				
				// Registers one entry for each config the store manager holds at the moment the
				// description is filled.
				foreach (var config in _iapStoreManager.productConfigs)
				{
					descriptions.AddDescription(keyIAPProductHardValue(config.productId),          config.value);
				}
			}

			/// <summary>
			/// Nothing reacts to the download here; callers read the values through the getters
			/// themselves.
			/// </summary>
			public override void OnModelDownloaded()
			{
			}

			/// <summary>
			/// Product values are read with GetInt, whatever type config.value had when it was
			/// registered.
			/// </summary>
			public int  GetIApProductHardValue(string productId)           { return settings.GetInt(keyIAPProductHardValue(productId));           }
			public float GetIAPPromoTimer()                                { return settings.GetFloat(keyIAPPromoTimer());                   }
		}
	}
}
