/*
 * Tracks hit points for a generator. hp starts at the config's income amount truncated to int, and
 * every amount reaching InputAction is subtracted from it. When hp reaches zero or below, an
 * OUTPUT of 1 is raised; OutputAction then pays the full income as soft currency and refills hp.
 * Hits come from clicks and from a timer coroutine, each raising INPUT of 1, and from anything
 * else that triggers INPUT on this generator.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Gameplay.Upgrades.Generator;

namespace Gameplay.Upgrades.GeneratorVisualization
{
    public class EnemyGeneratorVisualization : GeneratorVisualization
    {
        #region properties

        public int hp;
        private Generator.Generator _generator;
        private Text _debugText;

        bool IsDead
        {
            get
            {
                // Zero counts as dead, so hp 3 hit by an input of 3 dies at once.
                return hp <= 0;
            }
        }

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
                // Shows current hp over the maximum; the maximum is recomputed from config every
                // frame.
                _debugText.text = $"{_generator.config.id}\nHealth:\n{hp}/{(int)_generator.config.GetIncomeAmount()}";
            }
        }

        #endregion

        #region inherited

        public override void Init(string id, string outputName)
        {
            base.Init(id, outputName);
            _generator = GameController.get.generatorReferences[id].generator;
            _generator.InitGenerator(InputAction, OutputAction);
            // The starting hp is truncated, so an income of 10.7 gives hp 10.
            hp = (int)this._generator.config.GetIncomeAmount();
            StartCoroutine(TriggerGenerator());
        }

        public override void InputAction(int input = 1)
        {
            hp -= input;
            // OUTPUT is raised for every hit that leaves hp at or below zero, not only for the
            // first one.
            if (IsDead)
            {
                _generator.TriggerEvent(Generator.Generator.Action.OUTPUT, 1);
            }
        }

        public override void OutputAction(int output = 1)
        {
            // The reward is the unrounded income amount, while the refilled hp on the next line is
            // its truncated int.
            Common.Managers.Manager.Get<Common.Managers.CurrencyManager>().AddSoft(_generator.config.GetIncomeAmount());
            hp = (int)this._generator.config.GetIncomeAmount();
        }

        public override void OnMouseDown()
        {
            _generator.TriggerEvent(Generator.Generator.Action.INPUT, 1);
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
            _generator.TriggerEvent(Generator.Generator.Action.INPUT, 1);
            StartCoroutine(TriggerGenerator());
        }

        #endregion

    }
}
