/*
 * The cost scales linearly with generator price as variable_B × price; for example, B=1.5 on a
 * price of 200 gives 300.
 */
using System;
using UnityEngine;

namespace Gameplay.Upgrades
{
    [Serializable]
    public class SoftUpgradeFormula : GeneralFormula
    {
        #region public

        public override double GetOutput(double generatorPrice)
        {
            return variable_B * generatorPrice;
        }
        #endregion

    }
}
