/*
 * Accumulates a generator's income and pays it out as soft currency or as a named resource. A
 * coroutine fires the generator's input event every config.speed seconds. InputAction and
 * OutputAction are handed to the generator in Init: input fills generatedAmount up to one income
 * unit and then fires the output event, and output pays the amount and clears it along with the
 * production slider. The pending amount is kept in PlayerPrefs under the config id plus
 * ".progress" across pause and quit.
 */
using System.Collections;
using Common.Managers;
using Gameplay.Upgrades.Generator;
using UnityEngine;

namespace Gameplay.Upgrades.GeneratorVisualization
{
    // Use this for outputGenerator type production - when it's generate and send, for exaple sand
    // of generates water
    public class BuildingGeneratorVisualization : GeneratorVisualization
    {
        public double generatedAmount;

        private Generator.Generator _generator;
        private CurrencyManager _currencyManager;
        private GeneratorUIController _generatorUIController;

        public override void Init(string id, string outputName)
        {
            base.Init(id, outputName);
            _generator = GameController.get.generatorReferences[id].generator;
            _generator.InitGenerator(InputAction, OutputAction);
            _currencyManager = Manager.Get<CurrencyManager>();
            
            LoadPrefs();
            
            _generatorUIController = GetComponentInParent<GeneratorHolder>().generatorUIController;

            StartCoroutine(TriggerGenerator());
        }

        public override void InputAction(int input = 1)
        {
            // The amount is capped at one income unit. With income 5, an empty amount becomes 5
            // after one input and output fires at once. If a blocked output left it at 5, the next
            // input clamps it again and fires output again.
            if (generatedAmount >= _generator.config.GetIncomeAmount())
            {
                generatedAmount = _generator.config.GetIncomeAmount();
                _generator.TriggerEvent(Generator.Generator.Action.OUTPUT);
                return;
            }

            generatedAmount += _generator.config.GetIncomeAmount();

            if (generatedAmount >= _generator.config.GetIncomeAmount())
            {
                generatedAmount = _generator.config.GetIncomeAmount();
                _generator.TriggerEvent(Generator.Generator.Action.OUTPUT);
            }
        }

        public override void OutputAction(int output = 1)
        {
            // While blocked, the amount is neither paid nor cleared, so it is paid on the first
            // output after Unblock.
            if (_generator.config.blockedOutputByIntruder)
                return;

            if (_generator.config.generateResourceName.IsNOTNullOrEmpty())
                _currencyManager.AddResource(_generator.config.generateResourceName, generatedAmount);
            else
                _currencyManager.AddSoft(generatedAmount);

            generatedAmount = 0;
            _generatorUIController.productionModeSlider.value = 0;
        }

        public override void OnMouseDown() {}

        public override void Block()
        {
            _generator.config.blockedOutputByIntruder = true;
        }
        
        public override void Unblock()
        {
            _generator.config.blockedOutputByIntruder = false;
        }

        IEnumerator TriggerGenerator()
        {
            _generator.TriggerEvent(Generator.Generator.Action.INPUT);
            
            // One input per config.speed seconds, and each pass starts the next one.
            yield return new WaitForSeconds(_generator.config.speed);

            StartCoroutine(TriggerGenerator());
        }

        // Saving to PlayerPrefs when closing app
        void LoadPrefs()
        {
            // A missing key reads as "0", so a generator with no saved progress starts empty.
            generatedAmount = PlayerPrefs.GetString(_generator.config.id + ".progress", "0").ToDouble(); 
        }

        void SavePrefs()
        {
            PlayerPrefs.SetString(_generator.config.id + ".progress", generatedAmount.ToString());
        }
        
        void OnApplicationPause(bool paused)
        {
            if (paused) {
                SavePrefs();
            }
        }

        void OnApplicationQuit()
        {
            SavePrefs();
        }
    }
}
