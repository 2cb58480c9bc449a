/*
 * Declares the game's remote model: the data version number and the full set of model modules.
 * ConstructModelModules builds the module list and, in the same expression, stores most modules in
 * public fields so other managers can read them, for example
 * Manager.Get<ModelManager>().generatorsModule. The Tapjoy placements and ad waterfall modules are
 * only in the list and have no field.
 */
using System.Collections.Generic;
using Common.Managers;
using TMPro;
using UnityEngine;

namespace Gameplay {
	public class ModelManager : AbstractModelManager {
		#region Fields
		/// <summary>
		/// These fields stay null until ConstructModelModules has run.
		/// </summary>
		public RetentionNotificationsTextsModule retentionNotificationsTexts;
		public IOSAppURLModule iOSAppURL;
		public AdsFreeModule adsFree;
		public TimeBasedRateUsReminderModule timeBasedRateUs;
		public LevelBasedAdRequirementsModule levelBasedAdRequirements;
		public TimeBasedAdRequirementsModule timeBasedAdRequirements;
		public GlobalBannerModule globalBanner;
		public SeeOtherGamesModule sog;
		public FBFanpageModule fb;
		public GeneratorsModule generatorsModule;
		public CurrencyModule currencyModule;
		public AchievementsModule achievementsModule;
		public IAPModule iapModule;
		public IntrudersModule intrudersModule;
		public UpgradesModule upgradesModule;
		public StatsModule statsModule;
		public AllInOneAdRequirementsModule allInOneAdsModule;
		#endregion
	
		#region Properties
		/// <summary>
		/// Value reported to the base model manager as this model's version.
		/// </summary>
		protected override int modelVersion { get { return 7; } }
		#endregion

		#region Protected Methods
		/// <summary>
		/// Each parenthesized assignment yields the new module, so one expression both fills the
		/// field and adds the module to the list. The IAPModule needs a registered IAPStoreManager
		/// at this point.
		/// </summary>
		protected override List<ModelModule> ConstructModelModules() {
			return new List<ModelModule> {
				(retentionNotificationsTexts = new RetentionNotificationsTextsModule()),
				(adsFree = new AdsFreeModule()),
				(iOSAppURL = new IOSAppURLModule()),
				(timeBasedRateUs = new TimeBasedRateUsReminderModule()),
				(levelBasedAdRequirements = new LevelBasedAdRequirementsModule(new List<string>{
						AdsContext.ContextTypeToStringId(AdsContext.ContextType.TITLE),
						AdsContext.ContextTypeToStringId(AdsContext.ContextType.GAMEPLAY)
					})),
				(timeBasedAdRequirements = new TimeBasedAdRequirementsModule(new List<string>{
						AdsContext.ContextTypeToStringId(AdsContext.ContextType.PAUSE)
					})),
				(globalBanner = new GlobalBannerModule()),

				new TapjoyPlacementsModule(new[]{"Common", "Rewarded", "Title", "Pause", "Gameplay", "Getblocks", "Getworldslot"}),
				new AdWaterfallOrdersModule(),

				(sog = new SeeOtherGamesModule()),
				(fb = new FBFanpageModule()),
				(generatorsModule = new GeneratorsModule()),
				(currencyModule = new CurrencyModule()),
				(achievementsModule = new AchievementsModule()),
				(iapModule = new IAPModule(Manager.Get<IAPStoreManager>())),
				(intrudersModule = new IntrudersModule()),
				(upgradesModule = new UpgradesModule()),
				(statsModule = new StatsModule()),
				
				(allInOneAdsModule = new AllInOneAdRequirementsModule())
			};
		}
		#endregion
	}
}
