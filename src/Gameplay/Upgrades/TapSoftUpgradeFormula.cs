/*
 * Adds only a constructor that passes an existing GeneralFormula to the base, so every computation
 * is inherited.
 */
using System;
using UnityEngine;

namespace Gameplay.Upgrades
{
    [Serializable]
    public class TapSoftUpgradeFormula : GeneralFormula
    {
        public TapSoftUpgradeFormula(GeneralFormula gf) : base(gf)
        {
        }
    }
}
