/*
 * The parameterless output is variable_B alone, and the other variables are unused here; the
 * instance is built from an existing GeneralFormula through the base constructor.
 */
using System;
using UnityEngine;

namespace Gameplay.Upgrades
{
    [Serializable]
    public class SoftResetHardUpgradeFormula : GeneralFormula
    {
        public SoftResetHardUpgradeFormula(GeneralFormula gf) : base(gf)
        {
        }

        public override double GetOutput()
        {
            return variable_B;
        }
    }
}
