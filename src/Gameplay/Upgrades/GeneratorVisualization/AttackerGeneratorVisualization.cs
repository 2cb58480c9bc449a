/*
 * Feeds its own generator on a repeating timer and forwards what comes out to the generator named
 * by generatorOutputName. Init registers InputAction and OutputAction with the generator and
 * starts the timer. Each tick raises INPUT with the config's income amount. InputAction re-raises
 * whatever amount it receives as OUTPUT on the same generator, and OutputAction raises that amount
 * as INPUT on the target. Clicks, blocking and unblocking do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Gameplay.Upgrades.Generator;

namespace Gameplay.Upgrades.GeneratorVisualization
{
    public class AttackerGeneratorVisualization : GeneratorVisualization
    {
        #region properties

        private Generator.Generator _generator;
        private Text _debugText;

        #endregion

        #region private

        private void Awake()
        {
            _debugText = GetComponentInChildren<Text>();
        }

        private void Update()
        {
            if (_generator != null)
            {
                // Shows the generator's id and the name of the generator it is hitting.
                _debugText.text = $"{_generator.config.id}\nHitting:\n{generatorOutputName}";
            }
        }

        #endregion

        #region inherited

        public override void Init(string id, string outputName)
        {
            base.Init(id, outputName);
            // This must be set before the coroutine starts, because both the coroutine and Update
            // read _generator.
            _generator = GameController.get.generatorReferences[id].generator;
            _generator.InitGenerator(InputAction, OutputAction);
            StartCoroutine(TriggerGenerator());
        }

        public override void InputAction(int input = 1)
        {
            _generator.TriggerEvent(Generator.Generator.Action.OUTPUT, input);
        }

        public override void OutputAction(int output = 1)
        {
            GameController.get.generatorReferences[generatorOutputName].generator.TriggerEvent(Generator.Generator.Action.INPUT, output);
        }

        public override void OnMouseDown()
        {
        }

        public override void Block()
        {
        }

        public override void Unblock()
        {
        }

        private System.Collections.IEnumerator TriggerGenerator()
        {
            yield return new WaitForSeconds(_generator.config.speed);
            // The cast truncates the income, so 2.9 becomes 2.
            _generator.TriggerEvent(Generator.Generator.Action.INPUT, (int)_generator.config.GetIncomeAmount());
            // The coroutine restarts itself rather than looping, so each cycle re-reads
            // config.speed and a speed change applies on the next wait.
            StartCoroutine(TriggerGenerator());
        }

        #endregion
        
    }
}
