/*
 * Maps upgrade price parameters to string keys in a settings store and reads them back as floats.
 * There are six price groups, each with four parameters: a base, a base multiplier, and variables
 * A and B. Each parameter has one private builder that makes its key. FillModelDescription
 * registers a default under that key, and the matching getter passes the same key to
 * settings.GetFloat. Because both go through the same builder, changing a key string changes
 * registration and lookup together. Only the time wrap group takes an argument, a number of hours
 * that goes into the key.
 */
using Common.Managers;
using Common.Model;


using Gameplay.Upgrades;

namespace Common.Managers
{
    /// <summary>
    /// Holds no fields of its own; every value comes from the inherited settings and is read again
    /// on each getter call.
    /// </summary>
    public class UpgradesModule : ModelModule
    {
        /// <summary>
        /// Puts the hour count into the middle of the key, so 24 gives
        /// "time.wrap.24.price.formula.base". Any int is accepted, and each distinct value yields a
        /// distinct key.
        /// </summary>
        private string keyTimeWrapFormulaBase(int hours)
        {
            return "time.wrap." + hours + ".price.formula.base";
        }

        /// <summary>
        /// Same pattern with ".multiplier" appended; 6 gives
        /// "time.wrap.6.price.formula.base.multiplier". The base key is a prefix of this one, but
        /// the two strings differ, so they name separate entries.
        /// </summary>
        private string keyTimeWrapFormulaBaseMultiplier(int hours)
        {
            return "time.wrap." + hours + ".price.formula.base.multiplier";
        }

        /// <summary>
        /// Variable A key for a given hour count, for example
        /// "time.wrap.12.price.formula.variable.a".
        /// </summary>
        private string keyTimeWrapFormulaVariable_A(int hours)
        {
            return "time.wrap." + hours + ".price.formula.variable.a";
        }

        /// <summary>
        /// Variable B key; for each hour count this is the only time wrap parameter given a
        /// non-zero default.
        /// </summary>
        private string keyTimeWrapFormulaVariable_B(int hours)
        {
            return "time.wrap." + hours + ".price.formula.variable.b";
        }

        /// <summary>
        /// The builders from here on take no argument and return one fixed key per parameter for
        /// each of the other five groups.
        /// </summary>
        private string keyHardGlobalIncomeFormulaBase()
        {
            return "hard.global.income.price.formula.base";
        }

        private string keyHardGlobalIncomeFormulaBaseMultiplier()
        {
            return "hard.global.income.price.formula.base.multiplier";
        }

        private string keyHardGlobalIncomeFormulaVariable_A()
        {
            return "hard.global.income.price.formula.variable.a";
        }

        private string keyHardGlobalIncomeFormulaVariable_B()
        {
            return "hard.global.income.price.formula.variable.b";
        }

        /// <summary>
        /// Elite global income keys, the one group whose non-zero defaults sit on base and
        /// multiplier rather than on the variables.
        /// </summary>
        private string keyEliteGlobalIncomeFormulaBase()
        {
            return "elite.global.income.price.formula.base";
        }

        private string keyEliteGlobalIncomeFormulaBaseMultiplier()
        {
            return "elite.global.income.price.formula.base.multiplier";
        }

        private string keyEliteGlobalIncomeFormulaVariable_A()
        {
            return "elite.global.income.price.formula.variable.a";
        }

        private string keyEliteGlobalIncomeFormulaVariable_B()
        {
            return "elite.global.income.price.formula.variable.b";
        }

        /// <summary>
        /// Killing monsters income keys; only variable B gets a non-zero default.
        /// </summary>
        private string keyKillingMonstersIncomeFormulaBase()
        {
            return "killing.monsters.income.price.formula.base";
        }

        private string keyKillingMonstersIncomeFormulaBaseMultiplier()
        {
            return "killing.monsters.income.price.formula.base.multiplier";
        }

        private string keyKillingMonstersIncomeFormulaVariable_A()
        {
            return "killing.monsters.income.price.formula.variable.a";
        }

        private string keyKillingMonstersIncomeFormulaVariable_B()
        {
            return "killing.monsters.income.price.formula.variable.b";
        }

        private string keySoftResetRewardItemFormulaBase()
        {
            return "soft.reset.reward.item.price.formula.base";
        }

        private string keySoftResetRewardItemFormulaBaseMultiplier()
        {
            return "soft.reset.reward.item.price.formula.base.multiplier";
        }

        private string keySoftResetRewardItemFormulaVariable_A()
        {
            return "soft.reset.reward.item.price.formula.variable.a";
        }

        private string keySoftResetRewardItemFormulaVariable_B()
        {
            return "soft.reset.reward.item.price.formula.variable.b";
        }

        /// <summary>
        /// The key segment is "soft.tap.upgrade" while the matching getters are named
        /// GetSoftTappingUpgrade..., so trace a key through its builder rather than by getter name.
        /// </summary>
        private string keySoftTapUpgradeFormulaBase()
        {
            return "soft.tap.upgrade.price.formula.base";
        }

        private string keySoftTapUpgradeFormulaBaseMultiplier()
        {
            return "soft.tap.upgrade.price.formula.base.multiplier";
        }

        private string keySoftTapUpgradeFormulaVariable_A()
        {
            return "soft.tap.upgrade.price.formula.variable.a";
        }

        private string keySoftTapUpgradeFormulaVariable_B()
        {
            return "soft.tap.upgrade.price.formula.variable.b";
        }

        /// <summary>
        /// Does nothing beyond the base constructor; defaults are supplied only through
        /// FillModelDescription.
        /// </summary>
        public UpgradesModule() : base()
        {

        }

        /// <summary>
        /// Registers a default for every key the getters below read. Time wrap gets defaults only
        /// for 6, 12, 24, 72 and 168 hours. Any other hour count passed to the time wrap getters
        /// builds a key that is never registered here.
        /// </summary>
        public override void FillModelDescription(ModelDescription descriptions)
        {
            // WRAP UP
            // 6 hours
            descriptions.AddDescription(keyTimeWrapFormulaBase(6), 0);
            descriptions.AddDescription(keyTimeWrapFormulaBaseMultiplier(6), 0);
            descriptions.AddDescription(keyTimeWrapFormulaVariable_A(6), 0);
            // For 6 hours, base, multiplier and A default to 0 and only B is set, to 20; the
            // longer durations keep that shape with B at 35, 65, 180 and 450.
            descriptions.AddDescription(keyTimeWrapFormulaVariable_B(6), 20);

            // 12 hours
            descriptions.AddDescription(keyTimeWrapFormulaBase(12), 0);
            descriptions.AddDescription(keyTimeWrapFormulaBaseMultiplier(12), 0);
            descriptions.AddDescription(keyTimeWrapFormulaVariable_A(12), 0);
            descriptions.AddDescription(keyTimeWrapFormulaVariable_B(12), 35);

            // 24 hours
            descriptions.AddDescription(keyTimeWrapFormulaBase(24), 0);
            descriptions.AddDescription(keyTimeWrapFormulaBaseMultiplier(24), 0);
            descriptions.AddDescription(keyTimeWrapFormulaVariable_A(24), 0);
            descriptions.AddDescription(keyTimeWrapFormulaVariable_B(24), 65);

            // 72 hours
            descriptions.AddDescription(keyTimeWrapFormulaBase(72), 0);
            descriptions.AddDescription(keyTimeWrapFormulaBaseMultiplier(72), 0);
            descriptions.AddDescription(keyTimeWrapFormulaVariable_A(72), 0);
            descriptions.AddDescription(keyTimeWrapFormulaVariable_B(72), 180);

            // 168 hours
            descriptions.AddDescription(keyTimeWrapFormulaBase(168), 0);
            descriptions.AddDescription(keyTimeWrapFormulaBaseMultiplier(168), 0);
            descriptions.AddDescription(keyTimeWrapFormulaVariable_A(168), 0);
            descriptions.AddDescription(keyTimeWrapFormulaVariable_B(168), 450);


            // Hard global income
            descriptions.AddDescription(keyHardGlobalIncomeFormulaBase(), 0);
            descriptions.AddDescription(keyHardGlobalIncomeFormulaBaseMultiplier(), 0);
            // Hard global income leaves base and multiplier at 0, with A at 3 and B at 5.
            descriptions.AddDescription(keyHardGlobalIncomeFormulaVariable_A(), 3f);
            descriptions.AddDescription(keyHardGlobalIncomeFormulaVariable_B(), 5f);

            // Elite global income
            descriptions.AddDescription(keyEliteGlobalIncomeFormulaBase(), 100);
            // Elite global income reverses the usual pattern: base 100 and multiplier 10000, with
            // A and B left at 0.
            descriptions.AddDescription(keyEliteGlobalIncomeFormulaBaseMultiplier(), 10000);
            descriptions.AddDescription(keyEliteGlobalIncomeFormulaVariable_A(), 0);
            descriptions.AddDescription(keyEliteGlobalIncomeFormulaVariable_B(), 0);


            // killing monsters income
            descriptions.AddDescription(keyKillingMonstersIncomeFormulaBase(), 0);
            descriptions.AddDescription(keyKillingMonstersIncomeFormulaBaseMultiplier(), 0);
            descriptions.AddDescription(keyKillingMonstersIncomeFormulaVariable_A(), 0);
            // Killing monsters income leaves everything at 0 except B, which is 50.
            descriptions.AddDescription(keyKillingMonstersIncomeFormulaVariable_B(), 50);

            // soft reset
            descriptions.AddDescription(keySoftResetRewardItemFormulaBase(), 0);
            descriptions.AddDescription(keySoftResetRewardItemFormulaBaseMultiplier(), 0);
            descriptions.AddDescription(keySoftResetRewardItemFormulaVariable_A(), 0);
            // Soft reset reward item sets only B, to 400. Defaults here mix float and int
            // literals, but every getter reads them back through GetFloat.
            descriptions.AddDescription(keySoftResetRewardItemFormulaVariable_B(), 400f);

            // Soft tapping upgrade
            descriptions.AddDescription(keySoftTapUpgradeFormulaBase(), 1f);
            // Soft tap upgrade is the one group with base, multiplier and A all non-zero (1, 21
            // and 100), while B is 0.
            descriptions.AddDescription(keySoftTapUpgradeFormulaBaseMultiplier(), 21f);
            descriptions.AddDescription(keySoftTapUpgradeFormulaVariable_A(), 100);
            descriptions.AddDescription(keySoftTapUpgradeFormulaVariable_B(), 0f);
        }

        /// <summary>
        /// Left empty: the getters look values up on every call and nothing is copied into this
        /// class, so there is no state here to refresh.
        /// </summary>
        public override void OnModelDownloaded()
        {

        }

        /**
         * Wrap up
         */
        public float GetTimeWrapPriceFormulaBase(int hours)
        {
            // Builds the key for this hour count on each call. Hour counts other than the five
            // registered in FillModelDescription produce keys with no default, and what GetFloat
            // returns for them depends on the settings store.
            return this.settings.GetFloat(keyTimeWrapFormulaBase(hours));
        }

        public float GetTimeWrapPriceFormulaBaseMultiplier(int hours)
        {
            return this.settings.GetFloat(keyTimeWrapFormulaBaseMultiplier(hours));
        }

        public float GetTimeWrapPriceFormulaVariable_A(int hours)
        {
            return this.settings.GetFloat(keyTimeWrapFormulaVariable_A(hours));
        }

        public float GetTimeWrapPriceFormulaVariable_B(int hours)
        {
            // With the registered defaults in place, 6 hours gives 20 and 168 gives 450.
            return this.settings.GetFloat(keyTimeWrapFormulaVariable_B(hours));
        }


        /**
        * Hard global income
        */
        public float GetHardGlobalIncomePriceFormulaBase()
        {
            // Each fixed-key getter reads one float per call with no caching, so two calls can
            // differ if the stored value changes between them.
            return this.settings.GetFloat(keyHardGlobalIncomeFormulaBase());
        }

        public float GetHardGlobalIncomePriceFormulaBaseMultiplier()
        {
            return this.settings.GetFloat(keyHardGlobalIncomeFormulaBaseMultiplier());
        }

        public float GetHardGlobalIncomePriceFormulaVariable_A()
        {
            return this.settings.GetFloat(keyHardGlobalIncomeFormulaVariable_A());
        }

        public float GetHardGlobalIncomePriceFormulaVariable_B()
        {
            return this.settings.GetFloat(keyHardGlobalIncomeFormulaVariable_B());
        }

        /**
        * Elite global income
        */
        public float GetEliteGlobalIncomePriceFormulaBase()
        {
            // With the defaults in place this returns 100, and the multiplier getter below returns
            // 10000.
            return this.settings.GetFloat(keyEliteGlobalIncomeFormulaBase());
        }

        public float GetEliteGlobalIncomePriceFormulaBaseMultiplier()
        {
            return this.settings.GetFloat(keyEliteGlobalIncomeFormulaBaseMultiplier());
        }

        public float GetEliteGlobalIncomePriceFormulaVariable_A()
        {
            return this.settings.GetFloat(keyEliteGlobalIncomeFormulaVariable_A());
        }

        public float GetEliteGlobalIncomePriceFormulaVariable_B()
        {
            return this.settings.GetFloat(keyEliteGlobalIncomeFormulaVariable_B());
        }

        /**
         * Killing monsters income
         */
        public float GetKillingMonstersIncomePriceFormulaBase()
        {
            return this.settings.GetFloat(keyKillingMonstersIncomeFormulaBase());
        }

        public float GetKillingMonstersIncomePriceFormulaBaseMultiplier()
        {
            return this.settings.GetFloat(keyKillingMonstersIncomeFormulaBaseMultiplier());
        }

        public float GetKillingMonstersIncomePriceFormulaVariable_A()
        {
            return this.settings.GetFloat(keyKillingMonstersIncomeFormulaVariable_A());
        }

        public float GetKillingMonstersIncomePriceFormulaVariable_B()
        {
            return this.settings.GetFloat(keyKillingMonstersIncomeFormulaVariable_B());
        }

        /**
         * Soft Reset reward items
         */
        public float GetSoftResetRewardItemPriceFormulaBase()
        {
            return this.settings.GetFloat(keySoftResetRewardItemFormulaBase());
        }

        public float GetSoftResetRewardItemPriceFormulaBaseMultiplier()
        {
            return this.settings.GetFloat(keySoftResetRewardItemFormulaBaseMultiplier());
        }

        public float GetSoftResetRewardItemPriceFormulaVariable_A()
        {
            return this.settings.GetFloat(keySoftResetRewardItemFormulaVariable_A());
        }

        public float GetSoftResetRewardItemPriceFormulaVariable_B()
        {
            return this.settings.GetFloat(keySoftResetRewardItemFormulaVariable_B());
        }


        /**
        * Soft tapping upgrade
        */
        public float GetSoftTappingUpgradePriceFormulaBase()
        {
            return this.settings.GetFloat(keySoftTapUpgradeFormulaBase());
        }

        public float GetSoftTappingUpgradePriceFormulaBaseMultiplier()
        {
            return this.settings.GetFloat(keySoftTapUpgradeFormulaBaseMultiplier());
        }

        public float GetSoftTappingUpgradePriceFormulaVariable_A()
        {
            return this.settings.GetFloat(keySoftTapUpgradeFormulaVariable_A());
        }

        public float GetSoftTappingUpgradePriceFormulaVariable_B()
        {
            return this.settings.GetFloat(keySoftTapUpgradeFormulaVariable_B());
        }
    }
}
