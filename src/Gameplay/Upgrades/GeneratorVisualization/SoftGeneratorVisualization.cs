/*
 * Every handler is empty, so this visual meets the abstract contract without reacting to input,
 * output, clicks or blocking. It keeps the base Init, which only stores generatorOutputName.
 */
using Gameplay.Upgrades.Generator;
using UnityEngine;
using UnityEngine.UI;

namespace Gameplay.Upgrades.GeneratorVisualization
{
    public class SoftGeneratorVisualization : GeneratorVisualization
    {
        #region inherited

        public override void OnMouseDown()
        {

        }
        public override void Block()
        {
        }

        public override void Unblock()
        {
        }
        public override void InputAction(int input = 1)
        {
        }

        public override void OutputAction(int output = 1)
        {
        }
        #endregion

    }
}
