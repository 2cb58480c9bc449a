/*
 * The parameterless output returns variable_B unchanged and ignores the other variables; the
 * instance is built from an existing GeneralFormula through the base constructor.
 */
using System;
using UnityEngine;

namespace Gameplay.Upgrades
{
    [Serializable]
    public class TimeWrapHardUpgradeFormula : GeneralFormula
    {
        public TimeWrapHardUpgradeFormula(GeneralFormula gf) : base(gf)
        {
        }

        public override double GetOutput()
        {
            return variable_B;
        }
    }
}
