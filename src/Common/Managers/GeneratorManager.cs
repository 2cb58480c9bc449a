/*
 * Sets up the game's generator configs and keeps their progress across sessions. Init builds a
 * lookup by id from the inspector array, then restores each config's level, soft-upgrade level and
 * elite-upgrade level from PlayerPrefs. InitFromModel later overwrites each config's price, income
 * and boost values with values from ModelManager's generators module. Saved keys and model lookups
 * both use the config's position in the enumeration of configs, not its id. Progress is written
 * back when the app pauses or quits.
 */
using System.Collections.Generic;
using Gameplay;
using Gameplay.Upgrades;
using UnityEngine;

namespace Common.Managers {
	public class GeneratorManager : Manager {
		#region Fields
		/// <summary>
		/// Filled once in Init from generatorConfigs; Dictionary.Add throws if two configs share an
		/// id, or if Init runs a second time.
		/// </summary>
		public Dictionary<string, GeneratorConfig> 
			configs = new Dictionary<string, GeneratorConfig>();
		
		[SerializeField] private GeneratorConfig[] generatorConfigs;
		#endregion


		#region Override Methods
		/// <summary>
		/// LoadPrefs walks configs, so configs must be filled before LoadPrefs runs.
		/// </summary>
		public override void Init() {
			foreach (GeneratorConfig config in generatorConfigs) {
				configs.Add(config.id, config);
			}
			LoadPrefs();
		}

		/// <summary>
		/// Run this after Init, once ModelManager's generatorsModule holds its data. Per-generator
		/// values are looked up by position i, while the three boost and requirement bases are the
		/// same for every generator.
		/// </summary>
		public void InitFromModel() {
			ModelManager modelManager = Manager.Get<ModelManager>();
			int i = 0;
			foreach (GeneratorConfig config in configs.Values) {
				config.upgradeRequirementBase = modelManager.generatorsModule
					.GetGeneratorRequirementBase();
				config.softUpgradeBoostBase = modelManager.generatorsModule
					.GetGeneratorSoftUpgradeBoostBase();
				config.eliteUgradeBoostBase = modelManager.generatorsModule
					.GetGeneratorEliteUpgradeBoostBase();
				
				config.incomeFormula.variable_Base = modelManager
					.generatorsModule.GetIncomeBase(i);
				config.incomeFormula.variable_Multiplier = modelManager
					.generatorsModule.GetIncomeBaseMultiplier(i);
				config.incomeFormula.variable_A = modelManager
					.generatorsModule.GetIncomeVariable_A(i);
				config.incomeFormula.variable_B = modelManager
					.generatorsModule.GetIncomeVariable_B(i);
				
				config.softGeneratorPriceFormula.variable_Base = modelManager
					.generatorsModule.GetPriceBase(i);
				config.softGeneratorPriceFormula.variable_Multiplier = modelManager
					.generatorsModule.GetPriceBaseMultiplier(i);
				config.softGeneratorPriceFormula.variable_A = modelManager
					.generatorsModule.GetPriceVariable_A(i);
				config.softGeneratorPriceFormula.variable_B = modelManager
					.generatorsModule.GetPriceVariable_B(i);
				
				config.softUpgradePriceFormula.variable_Base = modelManager
					.generatorsModule.GetSoftUpgradePriceBase(i);
				config.softUpgradePriceFormula.variable_Multiplier = modelManager
					.generatorsModule.GetSoftUpgradePriceBaseMultiplier(i);
				config.softUpgradePriceFormula.variable_A = modelManager
					.generatorsModule.GetSoftUpgradePriceVariable_A(i);
				config.softUpgradePriceFormula.variable_B = modelManager
					.generatorsModule.GetSoftUpgradePriceVariable_B(i);
				
				config.eliteUpgradePriceFormula.variable_Base = modelManager
					.generatorsModule.GetEliteUpgradePriceBase(i);
				config.eliteUpgradePriceFormula.variable_Multiplier = modelManager
					.generatorsModule.GetEliteUpgradePriceBaseMultiplier(i);
				config.eliteUpgradePriceFormula.variable_A = modelManager
					.generatorsModule.GetEliteUpgradePriceVariable_A(i);
				config.eliteUpgradePriceFormula.variable_B = modelManager
					.generatorsModule.GetEliteUpgradePriceVariable_B(i);
				i++;
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// config.index gets the same position i that the prefs keys use. Each read defaults to the
		/// config's current value, so a missing key keeps the inspector value; for example, a
		/// stored level 3 at position 0 gives config.level 3.
		/// </summary>
		private void LoadPrefs() {
			int i = 0;
			foreach (GeneratorConfig config in configs.Values) {
				config.index = i;
				config.level = PlayerPrefs.GetInt("generator.config.level." + i, config.level);
				config.eliteUpgradeLevel = PlayerPrefs.GetInt("generator.config.elite.upgrade.level." + i, config.eliteUpgradeLevel);
				config.softUpgradeLevel = PlayerPrefs.GetInt("generator.config.soft.upgrade.level." + i, config.softUpgradeLevel);
				// A generator whose saved level is above zero is no longer offered for free.
				if (config.level > 0) {
					config.isForFree = false;
				}
				i++;
			}
		}

		/// <summary>
		/// Writes under the same position-based keys that LoadPrefs reads. It is only called from
		/// the pause and quit handlers, so progress made since the last pause is lost if neither
		/// handler runs.
		/// </summary>
		private void SavePrefs() {
			int i = 0;
			foreach (GeneratorConfig config in configs.Values) {
				PlayerPrefs.SetInt("generator.config.level." + i, config.level);
				PlayerPrefs.SetInt("generator.config.elite.upgrade.level." + i, config.eliteUpgradeLevel);
				PlayerPrefs.SetInt("generator.config.soft.upgrade.level." + i, config.softUpgradeLevel);
				i++;
			}
		}
		#endregion
		
		#region Monobehaviour Methods
		private void OnApplicationPause(bool paused) {
			// Saves when the app goes into the background, not when it resumes.
			if (paused) {
				SavePrefs();
			}
		}

		private void OnApplicationQuit() {
			SavePrefs();
		}
		#endregion
	}
}
