/*
 * Registers default values for tap, production, ad, offline and soft-reset tuning numbers under
 * fixed string keys, and exposes a float getter for each key. FillModelDescription pairs every key
 * with its default in the supplied description. Each getter reads the value stored under the same
 * key from the inherited settings. Registration and lookup both build the key through the same
 * private method, so changing one key string changes both together. OnModelDownloaded passes the
 * work on to the CurrencyManager, which initialises itself from the model.
 */
using Common.Managers;

using UnityEngine;

namespace Common
{
    namespace Managers
    {
        public class CurrencyModule : ModelModule 
        {
            #region KeysGeneratingMethods
			
            /// <summary>
            /// Each key method returns a constant string that FillModelDescription and the matching
            /// getter share as the lookup key. Editing the text points both at a different entry;
            /// it does not rename the existing one.
            /// </summary>
            private string keyTapIncomePrecentageBoostBase()                            { return "tap.income.precentage.boost.base";       }
            private string keyKillingMonstersTimeBoostBase()                            { return "killing.monsters.time.boost.base";       }
            private string keyHardUpgradeGlobalIncomeBoostBase()                        { return "hard.upgrade.global.income.boost.base";  }
            private string keyEliteUpgradeGlobalIncomeBoostBase()                       { return "elite.upgrade.global.income.boost.base"; }
            private string keyMineShaftLevelBoostBase()                                 { return "mine.shaft.boost.base";                  }
            private string keyEliteAmountProductionBoostBase()                          { return "elite.amount.production.boost.base";     }
            private string keyProductionBoostForAdBase()                                { return "production.boost.for.ad.base";           }
			private string keyOfflineDoubleBoostBase()                                  { return "offline.double.boost.base";              }
			private string keyDoubleProductionHours()                                   { return "double.production.hours";                }
			private string keyDoubleOfflineCoinsHours()                                 { return "double.offline.coins.hours";             }
			
			/// <summary>
			/// The four soft-reset elite gain keys differ only in their trailing letter. They are
			/// registered and read one by one, and nothing in this class combines them.
			/// </summary>
			private string keySoftResetEliteGainVariable_A()                            { return "soft.reset.elite.gain.variable.a";       }
			private string keySoftResetEliteGainVariable_B()                            { return "soft.reset.elite.gain.variable.b";       }
			private string keySoftResetEliteGainVariable_C()                            { return "soft.reset.elite.gain.variable.c";       }
			private string keySoftResetEliteGainVariable_X()                            { return "soft.reset.elite.gain.variable.x";       }


            #endregion

            /// <summary>
            /// Registers fourteen keys, one for each key method, each with a float default, in the
            /// order written here.
            /// </summary>
            public override void FillModelDescription(Common.Model.ModelDescription descriptions)
            {
				descriptions.AddDescription(keyTapIncomePrecentageBoostBase(),        0.01f);
				descriptions.AddDescription(keyKillingMonstersTimeBoostBase(),           5.0f);
				descriptions.AddDescription(keyHardUpgradeGlobalIncomeBoostBase(),      0.05f);
				descriptions.AddDescription(keyEliteUpgradeGlobalIncomeBoostBase(),     0.25f);
                descriptions.AddDescription(keyMineShaftLevelBoostBase(),               0.01f);
				descriptions.AddDescription(keyEliteAmountProductionBoostBase(),        0.02f);
				descriptions.AddDescription(keyProductionBoostForAdBase(),               2.00f);
				descriptions.AddDescription(keyOfflineDoubleBoostBase(),                2.00f);
				descriptions.AddDescription(keyDoubleProductionHours(),                 2.00f);
				descriptions.AddDescription(keyDoubleOfflineCoinsHours(),               2.00f);
				
				// A and B default to zero, while C and X carry the fractional defaults below.
				// These are only the registered defaults; the getters return what settings holds
				// for the same keys.
				descriptions.AddDescription(keySoftResetEliteGainVariable_A(),          0.00f);
				descriptions.AddDescription(keySoftResetEliteGainVariable_B(),          0.00f);
				descriptions.AddDescription(keySoftResetEliteGainVariable_C(),          1.0358949E-05f);
				descriptions.AddDescription(keySoftResetEliteGainVariable_X(),          0.85714287f);
			}

            /// <summary>
            /// Runs no logic of its own. It fetches the CurrencyManager through Manager.Get and
            /// calls InitFromModel, so any setup that depends on these values happens there.
            /// </summary>
            public override void OnModelDownloaded()
            { 
                Manager.Get<CurrencyManager>().InitFromModel();
            }
			
            /// <summary>
            /// Each getter passes its key to settings.GetFloat, so it returns a float even for
            /// entries such as the hour counts.
            /// </summary>
            public float GetTapIncomePrecentageBoostBase()                           { return settings.GetFloat(keyTapIncomePrecentageBoostBase())       ; }
            public float GetKillingMonstersTimeBoostBase()                           { return settings.GetFloat(keyKillingMonstersTimeBoostBase())       ; }
            public float GetHardUpgradeGlobalIncomeBoostBase()                       { return settings.GetFloat(keyHardUpgradeGlobalIncomeBoostBase())   ; }
            public float GetEliteUpgradeGlobalIncomeBoostBase()                      { return settings.GetFloat(keyEliteUpgradeGlobalIncomeBoostBase())  ; }
            public float GetMineShaftLevelBoostBase()                                { return settings.GetFloat(keyMineShaftLevelBoostBase())            ; }
            public float GetEliteAmountProductionBoostBase()                         { return settings.GetFloat(keyEliteAmountProductionBoostBase())     ; }
            public float GetProductionBoostForAdBase()                               { return settings.GetFloat(keyProductionBoostForAdBase())           ; }
            public float GetOfflineDoubleBoostBase()                                 { return settings.GetFloat(keyOfflineDoubleBoostBase())             ; }
            public float GetDoubleProductionHours()                                  { return settings.GetFloat(keyDoubleProductionHours())              ; }
            public float GetDoubleOfflineCoinsHours()                                { return settings.GetFloat(keyDoubleOfflineCoinsHours())            ; }
			
			/// <summary>
			/// The soft-reset variables are read individually, so a caller that needs all four must
			/// call each getter.
			/// </summary>
			public float GetSoftResetEliteGainVariable_A()                           { return settings.GetFloat(keySoftResetEliteGainVariable_A())       ; }
			public float GetSoftResetEliteGainVariable_B()                           { return settings.GetFloat(keySoftResetEliteGainVariable_B())       ; }
			public float GetSoftResetEliteGainVariable_C()                           { return settings.GetFloat(keySoftResetEliteGainVariable_C())       ; }
			public float GetSoftResetEliteGainVariable_X()                           { return settings.GetFloat(keySoftResetEliteGainVariable_X())       ; }
        }
    }
}
