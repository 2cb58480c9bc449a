/*
 * Drives its own generator with a timer that raises INPUT of 1 each cycle. Init wires the
 * callbacks so that input turns into an OUTPUT of 1 on this generator, and output raises an OUTPUT
 * of 1 on the generator named by generatorOutputName. A click also raises OUTPUT of 1 directly.
 * The amounts passed to the callbacks are ignored, so every event this class raises carries
 * exactly 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Gameplay.Upgrades.Generator;

namespace Gameplay.Upgrades.GeneratorVisualization
{
    public class AutoClaimerGeneratorVisualization : GeneratorVisualization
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
                // The label is fixed text naming the target, and it only appears once Init has set
                // _generator.
                _debugText.text =
                    $"Auto Claiming from {generatorOutputName}\n when full";
            }
        }

        #endregion

        #region inherited

        public override void Init(string id, string outputName)
        {
            base.Init(id, outputName);
            _generator = GameController.get.generatorReferences[id].generator;
            _generator.InitGenerator(InputAction, OutputAction);
            StartCoroutine(TriggerGenerator());
        }

        public override void InputAction(int input = 1)
        {
            _generator.TriggerEvent(Generator.Generator.Action.OUTPUT, 1);
        }

        public override void OutputAction(int output = 1)
        {
            // This raises OUTPUT rather than INPUT on the target generator, with a fixed amount of
            // 1 whatever output was received.
            GameController.get.generatorReferences[generatorOutputName].generator.TriggerEvent(Generator.Generator.Action.OUTPUT, 1);
        }

        public override void OnMouseDown()
        {
            _generator.TriggerEvent(Generator.Generator.Action.OUTPUT, 1);
        }

        public override void Block()
        {
        }

        public override void Unblock()
        {
        }

        private System.Collections.IEnumerator TriggerGenerator()
        {
            // The wait length is re-read from config on every cycle, because the coroutine
            // restarts itself below.
            yield return new WaitForSeconds(_generator.config.speed);
            _generator.TriggerEvent(Generator.Generator.Action.INPUT, 1);
            StartCoroutine(TriggerGenerator());
        }

        #endregion
    }
}
