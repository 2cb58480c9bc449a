/*
 * Base for per-generator visuals. Init stores the name of the generator this visual sends its
 * output to, and subclasses supply the input and output handlers, a click handler and block and
 * unblock hooks.
 */
using System;
using UnityEngine;

namespace Gameplay.Upgrades.GeneratorVisualization
{
    [Serializable]
    public abstract class GeneratorVisualization : MonoBehaviour
    {
        #region fields

        [HideInInspector]
        public string generatorOutputName;

        #endregion

        #region public

        public virtual void Init(string id, string outputName)
        {
            // Subclasses call base.Init first, so generatorOutputName is set before they register
            // callbacks that read it.
            this.generatorOutputName = outputName;
        }


        public abstract void InputAction(int input = 1);
        public abstract void OutputAction(int output = 1);
        public abstract void OnMouseDown();
        public abstract void Block();
        public abstract void Unblock();

        #endregion

    }
}
