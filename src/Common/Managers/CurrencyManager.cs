/*
 * Holds the player's currencies (soft, hard and elite coins, plus named additional resources) and
 * saves them to PlayerPrefs on pause and quit. Init loads the saved values. InitFromModel then
 * copies the boost coefficients and the soft-reset formula variables from the model. Until it
 * runs, those coefficients are zero, so the multiplier properties return 1 and the tap boost
 * returns 0. Soft-coin income feeds lifetime totals, and a soft reset converts them into elite
 * coins.
 */
using DG.Tweening;
using UnityEngine;

using Gameplay;
using Gameplay.Upgrades;

namespace Common.Managers
{
    public class CurrencyManager : Manager
    {
        [Header("Currency")]

        public double softCoins;
        public double hardCoins;
        public double eliteCoins;
        public double softCoinsPerSec;
        public AdditionalResourcesDictionary additionalResources;

        /// <summary>
        /// Scales with the current income rate; for example, a base of 0.05 and 200 per second give
        /// 10.
        /// </summary>
        public double tapIncomeProductionBoost { get { return _tapIncomeProductionBoostBase * softCoinsPerSec; } } 
        public float killingMonstersTimeBoost { get { return _killingMonstersTimeBoostBase * GameController.get.killingMonstersHardUpgradeLevel; } }
        /// <summary>
        /// Adds linear bonuses to 1; for example, hard level 2 with a base of 0.1 and the other
        /// terms at zero gives 1.2.
        /// </summary>
        public float globalIncomeMultiplier { get { return 1 + GameController.get.globalIncomeHardUpgradeLevel * _hardUpgradeGlobalIncomeBoostBase + GameController.get.globalIncomeEliteUpgradeLevel * _eliteUpgradeGlobalIncomeBoostBase + GameController.get.mineShaftLevel * mineShaftLevelBoostBase; } }
        /// <summary>
        /// The ad boost applies only while the production-boost timer runs; otherwise the factor is
        /// neutral.
        /// </summary>
        public float productionBoost { get { if (Get<TimeManager>().IsTimerRunning(TimeManager.TimerType.PRODUCTION_BOOST)) return _productionBoostForAdBase; return 1; } }
        /// <summary>
        /// Each held elite coin adds its base; for example, 50 coins at 0.02 give 2.
        /// </summary>
        public double eliteCoinsProductionBoost { get { return 1 + eliteCoins * _eliteCoinsProductionBoostBase; } }
        public double lifeTimeEliteCoins { get { return _lifeTimeEliteCoins; } }

        public float mineShaftLevelBoostBase;

        private float _tapIncomeProductionBoostBase;
        private float _killingMonstersTimeBoostBase;
        private float _hardUpgradeGlobalIncomeBoostBase;
        private float _eliteUpgradeGlobalIncomeBoostBase;
        private float _productionBoostForAdBase;
        private float _eliteCoinsProductionBoostBase;
        private SoftResetFormula _softResetFormula = new SoftResetFormula();
        private ModelManager _modelManager;

        private double _lifeTimeSoftCoins;
        private double _lifeTimeEliteCoins;


        public override void Init()
        {
            DOTween.Init();

            // This reference must be cached before InitFromModel is called, because that method
            // reads it without checking.
            _modelManager = Get<ModelManager>();

            LoadPrefs();
        }

        public void InitFromModel()
        {
            _tapIncomeProductionBoostBase = _modelManager.currencyModule.GetTapIncomePrecentageBoostBase();
            _killingMonstersTimeBoostBase = _modelManager.currencyModule.GetKillingMonstersTimeBoostBase();
            _hardUpgradeGlobalIncomeBoostBase = _modelManager.currencyModule.GetHardUpgradeGlobalIncomeBoostBase();
            _eliteUpgradeGlobalIncomeBoostBase = _modelManager.currencyModule.GetEliteUpgradeGlobalIncomeBoostBase();
            mineShaftLevelBoostBase = _modelManager.currencyModule.GetMineShaftLevelBoostBase();
            _eliteCoinsProductionBoostBase = _modelManager.currencyModule.GetEliteAmountProductionBoostBase();
            _productionBoostForAdBase = _modelManager.currencyModule.GetProductionBoostForAdBase();

            _softResetFormula.variable_A = _modelManager.currencyModule.GetSoftResetEliteGainVariable_A();
            _softResetFormula.variable_B = _modelManager.currencyModule.GetSoftResetEliteGainVariable_B();
            _softResetFormula.variable_Base = _modelManager.currencyModule.GetSoftResetEliteGainVariable_C();
            _softResetFormula.variable_Multiplier = _modelManager.currencyModule.GetSoftResetEliteGainVariable_X();
        }

        public void AddSoft(double amount = 1)
        {
            softCoins += amount;

            // Negative amounts (spending) lower the balance but never reduce the lifetime total or
            // count toward achievements.
            if (amount > 0)
            {
                _lifeTimeSoftCoins += amount;
                Get<AchievementManager>().RegisterEvent(AchievementType.SoftAmount, amount);
            }
        }

        public void AddResource(string resourceName, double amount = 1)
        {
            additionalResources[resourceName] += amount;
        }

        public void AddPerSec(double amount = 1)
        {
            softCoinsPerSec += amount;

            if (amount > 0)
            {
                Get<AchievementManager>().RegisterEvent(AchievementType.SoftPerSecondAmount, amount);
            }
        }

        /// <summary>
        /// Recomputes the rate from scratch instead of adding to it. Only generators that have a
        /// level and are upgradeable count. The total is reported through SetEvent, while AddPerSec
        /// reports only the increment through RegisterEvent.
        /// </summary>
        public void UpdateSoftCoinsPerSec()
        {
            double amount = 0;

            foreach (var reference in GameController.get.generatorReferences.Values)
            {
                if (reference.generator.config.level > 0 && reference.generator.config.upgradeable)
                    amount += reference.generator.config.GetIncomeAmount();
            }

            softCoinsPerSec = amount;

            Get<AchievementManager>().SetEvent(AchievementType.SoftPerSecondAmount, amount);
        }

        void PerSec()
        {
            AddSoft(softCoinsPerSec);
        }

        public void AddHard(double amount = 1)
        {
            hardCoins += amount;
        }

        /// <summary>
        /// Like AddSoft, this raises the lifetime elite total only for positive amounts, and that
        /// total is subtracted in GetSoftResetOutput.
        /// </summary>
        public void AddElite(double amount = 1)
        {
            eliteCoins += amount;

            if (amount > 0)
            {
                _lifeTimeEliteCoins += amount;
            }
        }

        public void SoftReset()
        {
            softCoins = 0;
            softCoinsPerSec = 0;

            // Only the current balance and rate keys are removed. The lifetime keys stay, so the
            // next save and load keep the totals that feed the elite formula.
            PlayerPrefs.DeleteKey("coins.soft");
            PlayerPrefs.DeleteKey("coins.persec.soft");

            GameController.get.SoftReset();

            // Adds the gain the confirmation shows: the formula of the lifetime soft coins (never
            // cleared) less the elite coins already earned.
            AddElite(GetSoftResetOutput());
        }

        public void ResetProgress()
        {
            // The soft reset runs first and grants its elite gain. DeleteAll then wipes every key,
            // so LoadPrefs reloads every value, lifetime totals included, as 0.
            SoftReset();
            PlayerPrefs.DeleteAll();
            LoadPrefs();

            GameController.get.ResetProgress();
        }

        public double GetSoftResetOutput()
        {
            // The result is clamped at zero. For example, if the formula gives 120 and 100 elite
            // coins were earned, the gain is 20. After that grant the lifetime elite total equals
            // the formula value, so the next reset pays only the formula's later growth.
            double tempOutput = _softResetFormula.GetOutput(_lifeTimeSoftCoins) - _lifeTimeEliteCoins;
            return tempOutput >= 0 ? tempOutput : 0;
        }

        void LoadPrefs()
        {
            // PlayerPrefs stores no doubles, so every value is kept as a string and parsed back,
            // with "0" for a missing key.
            softCoins = PlayerPrefs.GetString("coins.soft", "0").ToDouble();
            _lifeTimeSoftCoins = PlayerPrefs.GetString("coins.lifetime.soft", "0").ToDouble();
            _lifeTimeEliteCoins = PlayerPrefs.GetString("coins.lifetime.elite", "0").ToDouble();
            hardCoins = PlayerPrefs.GetString("coins.hard", "0").ToDouble();
            eliteCoins = PlayerPrefs.GetString("coins.elite", "0").ToDouble();
            softCoinsPerSec = PlayerPrefs.GetString("coins.persec.soft", "0").ToDouble();

            // Only keys already present in the dictionary are loaded or saved, each under its own
            // prefixed key.
            foreach (var key in additionalResources.Keys)
            {
                additionalResources[key] = PlayerPrefs.GetString("coins.additional.resources." + key, "0").ToDouble();
            }
        }

        void SavePrefs()
        {
            PlayerPrefs.SetString("coins.soft", softCoins.ToString());
            PlayerPrefs.SetString("coins.lifetime.soft", _lifeTimeSoftCoins.ToString());
            PlayerPrefs.SetString("coins.lifetime.elite", _lifeTimeEliteCoins.ToString());
            PlayerPrefs.SetString("coins.hard", hardCoins.ToString());
            PlayerPrefs.SetString("coins.elite", eliteCoins.ToString());
            PlayerPrefs.SetString("coins.persec.soft", softCoinsPerSec.ToString());

            foreach (var key in additionalResources.Keys)
            {
                PlayerPrefs.SetString("coins.additional.resources." + key, additionalResources[key].ToString());
            }
        }

        void OnApplicationPause(bool paused)
        {
            // Saving when the app is paused, as well as on quit, keeps progress if the app is
            // suspended and then closed.
            if (paused)
            {
                SavePrefs();
            }
        }

        void OnApplicationQuit()
        {
            SavePrefs();
        }
    }
}
