/*
 * Builds per-generator tuning keys for four formulas (income, generator price, soft upgrade price
 * and elite upgrade price) plus three global generator values, and reads them back by index.
 * FillModelDescription walks the GeneratorManager's configs and registers each formula's base,
 * multiplier, A and B variables as defaults, under keys that contain the loop position. The
 * indexed getters rebuild the same key from an index and read it from the inherited settings. The
 * index a caller passes must therefore equal the position the config had when the description was
 * filled. OnModelDownloaded hands initialisation to the GeneratorManager.
 */
using System.Linq;

using Gameplay.Upgrades;

using UnityEngine;

namespace Common
{
    namespace Managers
    {
        public class GeneratorsModule : ModelModule
        {
            #region KeysGeneratingMethods
            /// <summary>
            /// The three global keys take no index and are registered after the loop with literal
            /// defaults.
            /// </summary>
            private string keyGeneratorRequirementBase() { return "generator.requirement.base"; }
            private string keyGeneratorSoftUpgradeBoostBase() { return "generator.soft.upgrade.boost.base"; }
            private string keyGeneratorEliteUpgradeBoostBase() { return "generator.elite.upgrade.boost.base"; }
            
            /// <summary>
            /// Indexed keys embed the number directly, so index 2 yields "generator.2.income.base".
            /// Income and plain price keys start with "generator.", while upgrade keys start with
            /// "generator.upgrade.".
            /// </summary>
            private string keyIncomeBase(int index) { return "generator." + index + ".income.base"; }
            private string keyIncomeBaseMultiplier(int index) { return "generator." + index + ".income.base.multiplier"; }
            private string keyIncomeVariable_A(int index) { return "generator." + index + ".income.variable.a"; }
            private string keyIncomeVariable_B(int index) { return "generator." + index + ".income.variable.b"; }

            private string keyPriceBase(int index) { return "generator." + index + ".price.base"; }
            private string keyPriceBaseMultiplier(int index) { return "generator." + index + ".price.base.multiplier"; }
            private string keyPriceVariable_A(int index) { return "generator." + index + ".price.variable.a"; }
            private string keyPriceVariable_B(int index) { return "generator." + index + ".price.variable.b"; }
            
            /// <summary>
            /// The upgrade multiplier keys end in ".soft.price.multiplier" and
            /// ".elite.price.multiplier", without the ".base" segment that the income and price
            /// multiplier keys carry. The key text, not the method-name pattern, decides which
            /// entry is used.
            /// </summary>
            private string keySoftUpgradePriceBase(int index) { return "generator.upgrade." + index + ".soft.price.base"; }
            private string keySoftUpgradePriceBaseMultiplier(int index) { return "generator.upgrade." + index + ".soft.price.multiplier"; }
            private string keySoftUpgradePriceVariable_A(int index) { return "generator.upgrade." + index + ".soft.price.variable.a"; }
            private string keySoftUpgradePriceVariable_B(int index) { return "generator.upgrade." + index + ".soft.price.variable.b"; }
            
            private string keyEliteUpgradePriceBase(int index) { return "generator.upgrade." + index + ".elite.price.base"; }
            private string keyEliteUpgradePriceBaseMultiplier(int index) { return "generator.upgrade." + index + ".elite.price.multiplier"; }
            private string keyEliteUpgradePriceVariable_A(int index) { return "generator.upgrade." + index + ".elite.price.variable.a"; }
            private string keyEliteUpgradePriceVariable_B(int index) { return "generator.upgrade." + index + ".elite.price.variable.b"; }



            #endregion

            /// <summary>
            /// With N configs this registers 16·N indexed keys (four formulas times four
            /// variables), followed by the three global keys. With no configs, only the globals are
            /// added.
            /// </summary>
            public override void FillModelDescription(Common.Model.ModelDescription descriptions)
            {
                GeneratorManager gm = Manager.Get<GeneratorManager>();
                // The loop counter becomes the generator index in every key. It comes from the
                // configs' enumeration position, not from a config's own key.
                for (int i = 0; i < gm.configs.Count; i++)
                {
                    // ElementAt(i) takes the i-th entry of the keyed collection, and its Key is
                    // then used to fetch the config. If the enumeration order changes, a config's
                    // defaults are attached to a different index.
                    GeneratorConfig gConfig = gm.configs[gm.configs.ElementAt(i).Key];
                    
                    // The income formula's variables fill the income keys in base, multiplier, A,
                    // B order.
                    descriptions.AddDescription(keyIncomeBase(i), gConfig.incomeFormula.variable_Base);
                    descriptions.AddDescription(keyIncomeBaseMultiplier(i), gConfig.incomeFormula.variable_Multiplier);
                    descriptions.AddDescription(keyIncomeVariable_A(i), gConfig.incomeFormula.variable_A);
                    descriptions.AddDescription(keyIncomeVariable_B(i), gConfig.incomeFormula.variable_B);
                    
                    // The soft generator price formula fills the plain price keys, not the upgrade
                    // keys.
                    descriptions.AddDescription(keyPriceBase(i), gConfig.softGeneratorPriceFormula.variable_Base);
                    descriptions.AddDescription(keyPriceBaseMultiplier(i), gConfig.softGeneratorPriceFormula.variable_Multiplier);
                    descriptions.AddDescription(keyPriceVariable_A(i), gConfig.softGeneratorPriceFormula.variable_A);
                    descriptions.AddDescription(keyPriceVariable_B(i), gConfig.softGeneratorPriceFormula.variable_B);
                    
                    // The soft and elite upgrade formulas each fill their own upgrade key group in
                    // the same base, multiplier, A, B order.
                    descriptions.AddDescription(keySoftUpgradePriceBase(i), gConfig.softUpgradePriceFormula.variable_Base);
                    descriptions.AddDescription(keySoftUpgradePriceBaseMultiplier(i), gConfig.softUpgradePriceFormula.variable_Multiplier);
                    descriptions.AddDescription(keySoftUpgradePriceVariable_A(i), gConfig.softUpgradePriceFormula.variable_A);
                    descriptions.AddDescription(keySoftUpgradePriceVariable_B(i), gConfig.softUpgradePriceFormula.variable_B);
                    
                    descriptions.AddDescription(keyEliteUpgradePriceBase(i), gConfig.eliteUpgradePriceFormula.variable_Base);
                    descriptions.AddDescription(keyEliteUpgradePriceBaseMultiplier(i), gConfig.eliteUpgradePriceFormula.variable_Multiplier);
                    descriptions.AddDescription(keyEliteUpgradePriceVariable_A(i), gConfig.eliteUpgradePriceFormula.variable_A);
                    descriptions.AddDescription(keyEliteUpgradePriceVariable_B(i), gConfig.eliteUpgradePriceFormula.variable_B);
                }

				// The requirement default is an integer literal and is read back with GetInt. The
				// two boost defaults are floats and are read with GetFloat.
				descriptions.AddDescription(keyGeneratorRequirementBase(), 25);
				descriptions.AddDescription(keyGeneratorSoftUpgradeBoostBase(), 2.0f);
				descriptions.AddDescription(keyGeneratorEliteUpgradeBoostBase(), 0.25f);
            }

            /// <summary>
            /// Hands initialisation to the GeneratorManager; this class reads none of its own
            /// getters.
            /// </summary>
            public override void OnModelDownloaded()
            {
                Manager.Get<GeneratorManager>().InitFromModel();
            }
            
            public int GetGeneratorRequirementBase()                                    { return settings.GetInt(keyGeneratorRequirementBase()); }
            public float GetGeneratorSoftUpgradeBoostBase()                             { return settings.GetFloat(keyGeneratorSoftUpgradeBoostBase()); }
            public float GetGeneratorEliteUpgradeBoostBase()                            { return settings.GetFloat(keyGeneratorEliteUpgradeBoostBase()); }
            
            /// <summary>
            /// Indexed getters rebuild the key from the passed index. An index beyond the configs
            /// that were filled produces a key that had no default registered.
            /// </summary>
            public float GetIncomeBase(int index)                                       { return settings.GetFloat(keyIncomeBase(index)); }
            public float GetIncomeBaseMultiplier(int index)                             { return settings.GetFloat(keyIncomeBaseMultiplier(index)); }
            public float GetIncomeVariable_A(int index)                                 { return settings.GetFloat(keyIncomeVariable_A(index)); }
            public float GetIncomeVariable_B(int index)                                 { return settings.GetFloat(keyIncomeVariable_B(index)); }

            public float GetPriceBase(int index)                                        { return settings.GetFloat(keyPriceBase(index)); }
            public float GetPriceBaseMultiplier(int index)                              { return settings.GetFloat(keyPriceBaseMultiplier(index)); }
            public float GetPriceVariable_A(int index)                                  { return settings.GetFloat(keyPriceVariable_A(index)); }
            public float GetPriceVariable_B(int index)                                  { return settings.GetFloat(keyPriceVariable_B(index)); }
            
            public float GetSoftUpgradePriceBase(int index)                             { return settings.GetFloat(keySoftUpgradePriceBase(index)); }
            public float GetSoftUpgradePriceBaseMultiplier(int index)                   { return settings.GetFloat(keySoftUpgradePriceBaseMultiplier(index)); }
            public float GetSoftUpgradePriceVariable_A(int index)                       { return settings.GetFloat(keySoftUpgradePriceVariable_A(index)); }
            public float GetSoftUpgradePriceVariable_B(int index)                       { return settings.GetFloat(keySoftUpgradePriceVariable_B(index)); }
            
            public float GetEliteUpgradePriceBase(int index)                            { return settings.GetFloat(keyEliteUpgradePriceBase(index)); }
            public float GetEliteUpgradePriceBaseMultiplier(int index)                  { return settings.GetFloat(keyEliteUpgradePriceBaseMultiplier(index)); }
            public float GetEliteUpgradePriceVariable_A(int index)                      { return settings.GetFloat(keyEliteUpgradePriceVariable_A(index)); }
            public float GetEliteUpgradePriceVariable_B(int index)                      { return settings.GetFloat(keyEliteUpgradePriceVariable_B(index)); }

        }
    }
}
