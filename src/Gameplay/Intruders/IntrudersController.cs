/*
 * Spawns, pools and rewards intruders. Initialize loads tuning from the model. GameplayStarted
 * then either schedules the first timed spawn plus the golem tutorial, or replays offline spawns
 * from elapsed time before scheduling regular repeating spawns. Each group shares one cave and one
 * randomly chosen bought generator, and instances come from a pool of inactive objects.
 * activeIntruders tracks live ones for the spawn cap and shrinks in IntruderKilled; Reset empties
 * it and deactivates every pooled instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Managers;
using Common.Utils;
using Gameplay.Upgrades;
using UnityEngine;

namespace Gameplay.Intruders
{
    public class IntrudersController : MonoBehaviour
    {
        public IntruderLogic intruderPrefab;
        public List <IntruderLogic> intrudersInstances = new List<IntruderLogic>();
        public List<IntruderLogic> activeIntruders = new List<IntruderLogic>();

        TimeManager _timeManager;
        ModelManager _modelManager;
        CurrencyManager _currencyManager;
        
        /// <summary>
        /// Defaults that LoadFromModel overwrites; the timers are seconds passed to Invoke and
        /// InvokeRepeating or divided into elapsed seconds.
        /// </summary>
        int _groupSize = 5;
        int _onlineSpawnTimer = 60;
        int _offlineSpawnTimer = 3600;
        int _firstTimeSpawnTime = 300;

        float _onKillGlobalProductionTime = 60f;
        float _onKillMineShaftBoostTime = 5f;

        float _onKillHardDropChance = 0.01f;
        int _onKillHardDropAmount = 5;
        
        public void Initialize()
        {
            LoadFromModel();
        }

        public void GameplayStarted()
        {
            _currencyManager = Manager.Get<CurrencyManager>();
            _timeManager = Manager.Get<TimeManager>();

            // The flag defaults to "true" when absent, and SpawnIntrudersGroup writes "false" on
            // its first run, so this path repeats on each launch until one online spawn has
            // happened.
            bool firstTimeSpawn = PlayerPrefs.GetString("intruder.first.time.spawn", "true").ToBool(true);
            
            if (firstTimeSpawn)
            {
                InvokeRepeating(nameof(SpawnIntrudersGroup), _firstTimeSpawnTime, _onlineSpawnTimer);
                Invoke(nameof(GolemTutorial), _firstTimeSpawnTime);
            }
            else
            {
                // Example: 7200 elapsed seconds with a 3600 timer gives 2 offline groups. The
                // count is clamped to half the generator count rounded down, so 3 generators allow
                // only 1.
                int spawnsLeft = Mathf.FloorToInt(_timeManager.elapsedSeconds / _offlineSpawnTimer);
                spawnsLeft = Mathf.Clamp(spawnsLeft, 0, Mathf.FloorToInt(GameController.get.GetGeneratorsCount() / 2));
                
                for (var i = 0; i < spawnsLeft; i++)
                {
                    OfflineSpawnIntrudersGroups();
                }
                InvokeRepeating(nameof(SpawnIntrudersGroup), _onlineSpawnTimer, _onlineSpawnTimer);
            }
        }

        void Update()
        {
            // Pressing 7 spawns a single intruder immediately, skipping the spawn cap and the
            // first-spawn flag.
            if (Input.GetKeyDown(KeyCode.Alpha7))
            {
                var spawnPoint = GameController.get.caveTransforms.Random();

                var destinationGenerator = GetDestinationGenerator();
                
                var intruder = GetIntruder();

                intruder.transform.position = spawnPoint.position;
                
                intruder.Init(this, destinationGenerator);
                activeIntruders.Add(intruder);
            }
        }

        /// <summary>
        /// Deactivating makes every instance available to GetIntruder again; scheduled invokes keep
        /// running.
        /// </summary>
        public void Reset(){
            
            activeIntruders.Clear();

            foreach (var intruder in intrudersInstances)
            {
                intruder.gameObject.SetActive(false);
            }
        }

        void LoadFromModel()
        {
            _modelManager = Manager.Get<ModelManager>();
            
            _groupSize = _modelManager.intrudersModule.GetIntruderGroupSize();
            _onlineSpawnTimer = _modelManager.intrudersModule.GetIntruderOnlineSpawnTimer();
            _offlineSpawnTimer = _modelManager.intrudersModule.GetIntruderOfflineSpawnTimer();
            _firstTimeSpawnTime = _modelManager.intrudersModule.GetIntruderFirstStartSpawnTimer();
            
            _onKillHardDropAmount = _modelManager.intrudersModule.GetKillingIntruderHardDropAmount();
            _onKillHardDropChance = _modelManager.intrudersModule.GetKillingIntruderHardDropChance();
            _onKillGlobalProductionTime = _modelManager.intrudersModule.GetKillingIntruderGlobalProductionTime();
            _onKillMineShaftBoostTime = _modelManager.intrudersModule.GetKillingIntruderMineShaftBoost();
        }

        void SpawnIntrudersGroup()
        {
            if (!PlayerPrefs.HasKey("intruder.first.time.spawn"))
            {
                PlayerPrefs.SetString("intruder.first.time.spawn", "false");
            }

            // Cap example: 6 generators give 3, so a group spawns only while at most (3-1)*5 = 10
            // are active, allowing up to 15. With 2 or 3 generators it spawns only when none are
            // active, and with 0 or 1 the limit is -5, so it never spawns.
            var maxGeneratorsCountSpawned = Mathf.FloorToInt(GameController.get.GetGeneratorsCount() / 2);
            
            if (activeIntruders.Count > (maxGeneratorsCountSpawned - 1) * _groupSize)
                return;

            var spawnPoint = GameController.get.caveTransforms.Random();
            
            // Every member of the group shares one cave and one target generator.
            var destinationGenerator = GetDestinationGenerator();
            
            for (var i = 0; i < _groupSize; i++)
            {
                var intruder = GetIntruder();

                intruder.transform.position = spawnPoint.position;
                
                intruder.Init(this, destinationGenerator);
                activeIntruders.Add(intruder);
            }
        }

        /// <summary>
        /// Offline groups skip the walk: each member is placed within one unit of the generator's
        /// destination point, so they start at or near their target.
        /// </summary>
        void OfflineSpawnIntrudersGroups()
        {
            var destinationGenerator = GetDestinationGenerator();
            var spawnPoint = destinationGenerator.intruderDestinationTransform;
            
            for (var i = 0; i < _groupSize; i++)
            {
                var intruder = GetIntruder();

                var positionToSpawn = spawnPoint.position + UnityEngine.Random.insideUnitSphere;
                intruder.transform.position = positionToSpawn;
                
                intruder.Init(this, destinationGenerator);
                activeIntruders.Add(intruder);
            }
        }
        
        /// <summary>
        /// A random one of the bought buildings, the ones GetGeneratorsCount counts. Range excludes
        /// the upper bound.
        /// </summary>
        GeneratorHolder GetDestinationGenerator()
        {
            // Needs at least one bought, upgradeable generator, because the filtered list is
            // indexed directly.
            var boughtGenerators = GameController.get.generatorReferences.Values
                .Where(reference => reference.generator.config.level > 0 && reference.generator.config.upgradeable).ToList();
            return boughtGenerators[UnityEngine.Random.Range(0, boughtGenerators.Count)].visualizationConfig.generatorPositionHolder;
        }

        /// <summary>
        /// Reuses the first instance whose object is inactive and instantiates a new one under this
        /// transform only when all are in use.
        /// </summary>
        IntruderLogic GetIntruder()
        {
            foreach (var intruder in intrudersInstances)
            {
                if (!intruder.gameObject.activeSelf)
                    return intruder;
            }

            return SpawnIntruder();
        }

        IntruderLogic SpawnIntruder()
        {
            IntruderLogic intruder = Instantiate(intruderPrefab, transform, false);
            intrudersInstances.Add(intruder);
            return intruder;
        }

        /// <summary>
        /// One roll of Random.value: at or below the drop chance (0.01 by default) pays the hard
        /// amount, otherwise soft coins. Either way the intruder leaves activeIntruders, freeing
        /// room under the spawn cap, and one kill is registered for achievements.
        /// </summary>
        public void IntruderKilled(IntruderLogic intruder)
        {
            if (UnityEngine.Random.value <= _onKillHardDropChance)
            {
                _currencyManager.AddHard(_onKillHardDropAmount);
                ValueIndicatorPool.get.ShowIndicator(_onKillHardDropAmount.ToString(), false);
            }
            else
            {
                var softCoins = GetIntrudersSoftCoins();
                _currencyManager.AddSoft(softCoins);
                ValueIndicatorPool.get.ShowIndicator(softCoins.ToFormattedString("0.00"), true);
            }

            activeIntruders.Remove(intruder);
            Manager.Get<AchievementManager>().RegisterEvent(AchievementType.KilledMobs, 1);
        }
        
        /// <summary>
        /// Example: global time 60 plus mine shaft level 2 times 5 plus a boost of 0 gives 70. Two
        /// bought generators with income 3 and 4 then yield (3+4)*70 = 490.
        /// </summary>
        double GetIntrudersSoftCoins()
        {
            var softCoins = 0d;
            var overallBoost = _onKillGlobalProductionTime + GameController.get.mineShaftLevel * _onKillMineShaftBoostTime + _currencyManager.killingMonstersTimeBoost;

            
            foreach (var generatorReference in GameController.get.generatorReferences.Values)
            {
                if (generatorReference.generator.config.level <= 0)
                    continue;

                if (!generatorReference.generator.config.upgradeable)
                    continue;

                softCoins += generatorReference.generator.config.GetIncomeAmount() * overallBoost;
            }

            return softCoins;
        }

        /// <summary>
        /// Runs once, at the first-time spawn delay.
        /// </summary>
        void GolemTutorial()
        {
            Manager.Get<TutorialManager>().ConstructGolemsTutorialSteps();
        }
    }
}
