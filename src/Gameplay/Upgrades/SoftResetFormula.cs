/*
 * Computes A·x + B + Base·x^Multiplier over lifetime soft coins x, with the power taken in float
 * precision; for example, A=0, B=1, Base=2, Multiplier=0.5 and x=16 give 9.
 */
using System;
using UnityEngine;

namespace Gameplay.Upgrades
{
    [Serializable]
    public class SoftResetFormula : GeneralFormula
    {
        public override double GetOutput(double lifeTimeSoftCoins)
        {
            return variable_A * lifeTimeSoftCoins + variable_B + variable_Base * Mathf.Pow((float)lifeTimeSoftCoins, (float)variable_Multiplier);
        }
    }
}
