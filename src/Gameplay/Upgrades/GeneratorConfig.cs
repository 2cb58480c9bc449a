/*
 * Holds the serializable settings and state of one generator, plus the calculations that turn them
 * into income and prices. Income takes the base curve at the current level and scales it by the
 * elite and soft upgrade boosts and by three global multipliers, which are read from a
 * CurrencyManager fetched lazily. Each price evaluates its own formula at the relevant level:
 * building, soft upgrade or elite upgrade.
 */
using UnityEngine;
using Common.Managers;

namespace Gameplay.Upgrades
{
	[System.Serializable]
	public class GeneratorConfig
	{
		[HideInInspector]
		public int index;
		
		public string id;
		public Sprite icon;
		public int level;
		public bool upgradeable = true;
		public int softUpgradeLevel;
		
		[HideInInspector]
		public int upgradeRequirementBase;

		public int eliteUpgradeLevel;

		public string generateResourceName;
		
		public float speed = 1.0f;
		
		public bool isForFree;
		
		public GeneralFormula incomeFormula = new GeneralFormula();
		
		[HideInInspector]
		public float eliteUgradeBoostBase;
		[HideInInspector]
		public float softUpgradeBoostBase;
		
		public bool blockedOutputByIntruder = false;

		[Header("Translations")]
		public string generatorNameTranslationKey;
		public string generatorNameTranslationDefaultText;
		public string generatorDescriptionTranslationKey;
		public string generatorDescriptionTranslationDefaultText;
		public string upgradeDescriptionTranslationKey;
		public string upgradeDescriptionTranslationDefaultText;
		public string eliteUpgradeDescriptionTranslationKey;
		public string eliteUpgradeDescriptionTranslationDefaultText;

		public GeneralFormula softGeneratorPriceFormula = new GeneralFormula();
		public SoftUpgradeFormula softUpgradePriceFormula = new SoftUpgradeFormula();
		/// <summary>
		/// Grows linearly with soft upgrades: a base of 10 at softUpgradeLevel 2 requires 30.
		/// </summary>
		public int upgradeRequirement => (softUpgradeLevel + 1) * upgradeRequirementBase;

		public GeneralFormula eliteUpgradePriceFormula = new GeneralFormula();

		private CurrencyManager _currencyManager;

		private CurrencyManager CurrencyManager
		{
			get
			{
				if (_currencyManager == null)
				{
					_currencyManager = Manager.Get<CurrencyManager>();
				}
				return _currencyManager;
			}
		}

		public double GetIncomeAmount()
		{
			// Each upgrade boost adds within its own factor, so eliteUpgradeLevel 3 with a base of
			// 0.1 gives 1.3. All factors multiply, so any multiplier at zero makes income zero.
			return incomeFormula.GetOutput(this.level) * (1 + this.eliteUpgradeLevel * this.eliteUgradeBoostBase) * (1 + this.softUpgradeLevel * this.softUpgradeBoostBase) * CurrencyManager.productionBoost * CurrencyManager.globalIncomeMultiplier * CurrencyManager.eliteCoinsProductionBoost;
		}

		public double GetGeneratorPriceForNextLevel()
		{
			return softGeneratorPriceFormula.GetOutput(this.level);
		}

		public double GetSoftUpgradePriceForNextLevel()
		{
			// The soft upgrade is priced from the building price at the required level, not the
			// current one, and then passed through the soft upgrade formula's double overload.
			var buildingPrice = softGeneratorPriceFormula.GetOutput(upgradeRequirement);
			return softUpgradePriceFormula.GetOutput(buildingPrice);
		}

		public double GetEliteUpgradePriceForNextLevel()
		{
			return this.eliteUpgradePriceFormula.GetOutput(this.eliteUpgradeLevel);
		}
	}
}
