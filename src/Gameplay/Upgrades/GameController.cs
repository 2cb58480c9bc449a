/*
 * Sets up the mine's generators at gameplay start and handles every purchase that changes them:
 * generators, soft and elite upgrades, and a timed speed boost. Initialize fills
 * generatorReferences from the serialized visualization list, and every later method looks
 * generators up there by name, so Initialize has to run before any buy, spawn or reset call. Mine
 * shaft progress, upgrade levels, tap counters and the soft reset count are read from PlayerPrefs
 * in Awake and written back only on pause or quit. SoftReset and ResetProgress together return the
 * run to its starting state while elite upgrade levels are kept.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace  Gameplay.Upgrades
{
    public class GameController : MonoBehaviourSingleton<GameController>
    {
        /// <summary>
        /// Used as a prefix only for the double-speed end-time key; the other PlayerPrefs keys are
        /// written without it.
        /// </summary>
        private const string PREF_KEY = "game.controller.";

        [HideInInspector]
        public Intruders.IntrudersController intrudersController;

        public bool buildingMode;

        public int mineShaftLevel = 0;
        /// <summary>
        /// Fraction toward the next mine shaft level, kept between 0 and 1 by BuyGenerator, which
        /// adds 0.1 per purchase and wraps it to 0.
        /// </summary>
        public float mineShaftLevelProgress = 0;

        public int killingMonstersHardUpgradeLevel = 0;
        public int globalIncomeHardUpgradeLevel = 0;
        public int globalIncomeEliteUpgradeLevel = 0;

        [SerializeField]
        GeneratorVisualizationConfig[] _generatorVisualizationList;

        public GenericUpgrade[] softUpgrades;
        public GenericUpgrade[] hardUpgrades;
        public GenericUpgrade[] eliteUpgrades;

        public Transform[] mineShaftsTransforms;
        public Transform[] caveTransforms;

        private int _softResetCount = 0;

        public int tapsGeneratorCount = 0;
        public int tapsNpcsCount = 0;

        private bool _doubleSpeed = false;

        /// <summary>
        /// True only while the stored end time is in the future; when the key is missing the
        /// default is the current time, and Now &lt; Now is false.
        /// </summary>
        private bool DoubleSpeed {
            get {
                DateTime doubleSpeedEnds = PlayerPrefs.GetString (PREF_KEY + "double.speed.end", DateTime.Now.ToString ()).ToDateTime (DateTime.Now);

                return DateTime.Now < doubleSpeedEnds;
            }
        }

        /// <summary>
        /// Keyed by generatorName from _generatorVisualizationList; an id that was never added
        /// makes every lookup below throw KeyNotFoundException.
        /// </summary>
        public Dictionary<string, GeneratorReferences> generatorReferences = new Dictionary<string, GeneratorReferences> ();

        private Common.Managers.GeneratorManager _generatorManager;
        private Common.Managers.CurrencyManager _currencyManager;

        private void Awake ()
        {
            // Saved counters are loaded before any other component can call in, and the intruders
            // controller must sit on this same GameObject.
            LoadPrefs ();

            intrudersController = GetComponent<Intruders.IntrudersController> ();
        }

        public void GameplayStarted ()
        {
            Initialize ();

            intrudersController.GameplayStarted ();
        }

        public void Initialize ()
        {
            _generatorManager = Common.Managers.Manager.Get<Common.Managers.GeneratorManager> ();
            _currencyManager = Common.Managers.Manager.Get<Common.Managers.CurrencyManager> ();

            for (int i = 0; i < _generatorVisualizationList.Length; i++) {

                // Each generator is built from the manager's config with the same name, so every
                // list entry needs a matching config; Add throws on a duplicate name, including
                // when Initialize runs a second time without clearing the dictionary.
                Generator.Generator generator = new Generator.Generator (_generatorManager.configs [_generatorVisualizationList [i].generatorName]);
                
                GeneratorReferences generatorReferenceInit = new GeneratorReferences () {

                    generator = generator,
                    visualizationConfig = _generatorVisualizationList [i]
                };

                generatorReferences.Add (_generatorVisualizationList [i].generatorName, generatorReferenceInit);

                // Only the first list entry gets the first-building tutorial, and only while it is
                // unbought (level 0).
                if (i == 0 && generatorReferenceInit.generator.config.level == 0) {

                    FirstBuildingTutorialController tutorialController = _generatorVisualizationList [i].generatorPositionHolder.gameObject.AddComponent<FirstBuildingTutorialController> ();
                    tutorialController.Init (generatorReferenceInit.generator);
                }
            }
                
            foreach (var generatorName in generatorReferences.Keys) {

                GeneratorReferences generatorReference = generatorReferences [generatorName];

                // Every holder is prepared with its UI, whether or not its generator is built yet.
                generatorReference.visualizationConfig.generatorPositionHolder.Prepare (generatorReference.generator.config.id);

                // Upgradeable generators are shown only once bought (level > 0); non-upgradeable
                // ones are always spawned.
                if (generatorReferences [generatorName].generator.config.upgradeable) {

                    if (generatorReferences [generatorName].generator.config.level > 0) {

                        SpawnGenerator (generatorName);
                    }
                } else {

                    SpawnGenerator (generatorName);
                }
            }
        }

        public void BuyGenerator (string id)
        {
            Generator.Generator generator = generatorReferences [id].generator;

            // A free generator skips both the price check and the charge. The price is read before
            // the level changes, so it is the price of the step being bought.
            if (_currencyManager.softCoins >= generator.config.GetGeneratorPriceForNextLevel () || generator.config.isForFree) {

                if (!generator.config.isForFree) {

                    _currencyManager.AddSoft (-generator.config.GetGeneratorPriceForNextLevel ());
                } 

                // First purchase: the visual is spawned and the free flag is cleared, so every
                // later level costs coins.
                if (generator.config.level == 0) {
                    SpawnGenerator (id);

                    generator.config.isForFree = false;

                    Common.Managers.Manager.Get<Common.Managers.AchievementManager> ().RegisterEvent (Common.Managers.AchievementType.BoughtAllGenerators, 1);
                }

                // Starting from 0, about ten purchases bring progress to 1, which resets it to 0
                // and raises mineShaftLevel by one.
                mineShaftLevelProgress += 0.1f;

                if (mineShaftLevelProgress >= 1) {
                    mineShaftLevelProgress = 0f;

                    Common.Managers.Manager.Get<Common.Managers.AchievementManager> ().RegisterEvent (Common.Managers.AchievementType.LevelGathered, 1);

                    mineShaftLevel += 1;
                }

                // The level rises only after the checks above, so the level == 0 branch sees the
                // state before this purchase.
                generator.config.level += 1;

                Common.Managers.Manager.Get<Common.Managers.AchievementManager> ().RegisterEvent (Common.Managers.AchievementType.BoughtXGenerators, 1);

                _currencyManager.UpdateSoftCoinsPerSec ();
            }
        }

        public void BuyGeneratorSoftUpgrade (string id)
        {
            var generator = generatorReferences [id].generator;
            // Example: with upgradeRequirement 5 and level 4 the call returns without charging;
            // once level reaches 5 it can go ahead.
            if (generator.config.upgradeRequirement > generator.config.level) {
                return;
            }

            if (_currencyManager.softCoins >= generator.config.GetSoftUpgradePriceForNextLevel ()) {
                
                _currencyManager.AddSoft (-generator.config.GetSoftUpgradePriceForNextLevel ());
                
                generator.config.softUpgradeLevel += 1;

                Common.Managers.Manager.Get<Common.Managers.StatsManager> ().ClickerSoftUpgradeBought (generator.config.id);

                Common.Managers.Manager.Get<Common.Managers.AchievementManager> ().RegisterEvent (Common.Managers.AchievementType.UpgradesAmount, 1);

                _currencyManager.UpdateSoftCoinsPerSec ();
            }
        }

        public void BuyGeneratorEliteUpgrade (string id)
        {
            var generator = generatorReferences [id].generator;

            // Elite upgrades need the generator to be bought and are paid in elite coins, not soft
            // coins.
            if (generator.config.level <= 0) {

                return;
            }

            if (_currencyManager.eliteCoins >= generator.config.GetEliteUpgradePriceForNextLevel ()) {
                _currencyManager.AddElite (-generator.config.GetEliteUpgradePriceForNextLevel ());
                generator.config.eliteUpgradeLevel += 1;

                Common.Managers.Manager.Get<Common.Managers.StatsManager> ().ClickerEliteUpgradeBought (generator.config.id);

                Common.Managers.Manager.Get<Common.Managers.AchievementManager> ().RegisterEvent (Common.Managers.AchievementType.UpgradesAmount, 1);

                _currencyManager.UpdateSoftCoinsPerSec ();
            }
        }

        public void DoubleAllSpeed (bool enable, double hours = 1.0)
        {

            // Enabling halves config.speed on every call, so two calls give a quarter; disabling
            // sets it to 1 whatever it was. The end time is Now plus hours, and hours <= 0 leaves
            // the stored end time as it was.
            foreach (var generatorReference in generatorReferences.Values) {

                if (enable) {

                    generatorReference.generator.config.speed /= 2;

                    // Timing how long is the speed doubled for
                    if (hours > 0) {
                        PlayerPrefs.SetString (PREF_KEY + "double.speed.end", DateTime.Now.AddHours (hours).ToString ());
                    }
                } else {
                    generatorReference.generator.config.speed = 1;

                    PlayerPrefs.SetString (PREF_KEY + "double.speed.end", DateTime.Now.ToString ());
                }
            }
        }

        private void SpawnGenerator (string id)
        {
            GeneratorVisualizationConfig visualizationConfig = generatorReferences [id].visualizationConfig;

            // With a prefab set, a copy is created under the holder with worldPositionStays false,
            // so it takes the holder's local placement; otherwise the visualization already placed
            // under the holder is initialized.
            if (visualizationConfig.visualizationObject != null) {
                
                GameObject instance = Instantiate (visualizationConfig.visualizationObject.gameObject, visualizationConfig.generatorPositionHolder.transform, false);
                
                if (instance == null) {
                    
                    return;
                }
            
                instance.GetComponent<GeneratorVisualization.GeneratorVisualization> ().Init (id, visualizationConfig.generatorOutputName);
            } else {

                visualizationConfig.generatorPositionHolder.GetComponentInChildren<GeneratorVisualization.GeneratorVisualization> ().Init (id, visualizationConfig.generatorOutputName);
            }
        }

        public int GetGeneratorsCount ()
        {
            int activeGeneratorCount = 0;

            foreach (var generatorReference in generatorReferences.Values) {

                // Counts only bought, upgradeable generators; non-upgradeable ones are left out
                // even though they are always spawned.
                if (generatorReference.generator.config.level > 0 && generatorReference.generator.config.upgradeable) {

                    activeGeneratorCount++;
                }
            }

            return activeGeneratorCount;
        }

        public void ReportBatchStats ()
        {
            // An empty dictionary is skipped, but indices 0 through 8 are read below, so at least
            // nine generators must be registered; the order is the dictionary's enumeration order.
            if (generatorReferences.Count <= 0) {
                return;
            }

            List<int> generatorLevels = new List<int> ();

            foreach (var item in generatorReferences) {

                generatorLevels.Add (item.Value.generator.config.level);
            }

            Common.Managers.Manager.Get<Common.Managers.StatsManager> ().ClickerPlayerBatch (generatorLevels [0], generatorLevels [1], generatorLevels [2], generatorLevels [3], 
                generatorLevels [4], generatorLevels [5], generatorLevels [6], generatorLevels [7], generatorLevels [8], _currencyManager.softCoins, _currencyManager.hardCoins, _currencyManager.eliteCoins,
                _softResetCount, tapsGeneratorCount, tapsNpcsCount, _currencyManager.softCoinsPerSec);
        }

        public void SoftReset ()
        {
            // Only these four keys are deleted, so the elite income level, reset count and tap
            // counters survive a soft reset.
            PlayerPrefs.DeleteKey ("mine.shaft.level");
            PlayerPrefs.DeleteKey ("mine.shaft.level.progress");
            PlayerPrefs.DeleteKey ("hard.upgrade.killing.monsters.level");
            PlayerPrefs.DeleteKey ("hard.upgrade.global.income.level");

            foreach (var generatorReference in generatorReferences.Values) {

                // Level and soft upgrade level go back to 0, while eliteUpgradeLevel is kept.
                generatorReference.generator.config.level = 0;
                // The golems go below, so none is left to unblock a rebuilt building.
                generatorReference.generator.config.blockedOutputByIntruder = false;

                // For upgradeable generators the holder destroys the built visualization and shows
                // the empty building space again.
                if (generatorReference.generator.config.upgradeable) {

                    generatorReference.visualizationConfig.generatorPositionHolder.SoftReset ();
                }

                generatorReference.generator.config.softUpgradeLevel = 0;
            }

            intrudersController.Reset ();

            mineShaftLevel = 0;
            mineShaftLevelProgress = 0;

            // Written by SavePrefs and reported by ReportBatchStats.
            _softResetCount += 1;
        }

        public void ResetProgress ()
        {
            // Re-reads every field from PlayerPrefs, so keys deleted by SoftReset come back as 0
            // and unsaved changes in memory are dropped.
            LoadPrefs ();
        }

        private void LoadPrefs ()
        {
            mineShaftLevel = PlayerPrefs.GetInt ("mine.shaft.level", 0);
            mineShaftLevelProgress = PlayerPrefs.GetFloat ("mine.shaft.level.progress", 0);

            killingMonstersHardUpgradeLevel = PlayerPrefs.GetInt ("hard.upgrade.killing.monsters.level", 0);
            globalIncomeHardUpgradeLevel = PlayerPrefs.GetInt ("hard.upgrade.global.income.level", 0);
            globalIncomeEliteUpgradeLevel = PlayerPrefs.GetInt ("elite.upgrade.global.income.level", 0);

            _softResetCount = PlayerPrefs.GetInt ("soft.reset.count", 0);

            tapsGeneratorCount = PlayerPrefs.GetInt ("taps.generator.count", 0);
            tapsNpcsCount = PlayerPrefs.GetInt ("taps.npcs.count", 0);
        }

        private void SavePrefs ()
        {
            // Only these counters are saved here; generator levels and upgrade levels on the
            // configs are not written by this class.
            PlayerPrefs.SetInt ("mine.shaft.level", mineShaftLevel);
            PlayerPrefs.SetFloat ("mine.shaft.level.progress", mineShaftLevelProgress);

            PlayerPrefs.SetInt ("hard.upgrade.killing.monsters.level", killingMonstersHardUpgradeLevel);
            PlayerPrefs.SetInt ("hard.upgrade.global.income.level", globalIncomeHardUpgradeLevel);
            PlayerPrefs.SetInt ("elite.upgrade.global.income.level", globalIncomeEliteUpgradeLevel);

            PlayerPrefs.SetInt ("soft.reset.count", _softResetCount);

            PlayerPrefs.SetInt ("taps.generator.count", tapsGeneratorCount);
            PlayerPrefs.SetInt ("taps.npcs.count", tapsNpcsCount);
        }

        private void OnApplicationPause (bool paused)
        {
            // Saves when the app is paused, not when it resumes.
            if (paused) {
                SavePrefs ();
            }
        }

        internal override void OnApplicationQuit ()
        {
            base.OnApplicationQuit ();

            // Saves after the base quit handling has run.
            SavePrefs ();
        }
    }
}
