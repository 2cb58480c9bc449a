/*
 * Stores four serializable coefficients for a level-based price or income curve; the copy
 * constructor lets another formula be built from an existing instance's values.
 */
using System;
using UnityEngine;

namespace Gameplay.Upgrades
{
	[Serializable]
	public class GeneralFormula
	{
		public float variable_Base;
		public float variable_Multiplier;
		public float variable_A;
		public float variable_B;
		
		public GeneralFormula()
		{
			
		}
		
		public GeneralFormula(GeneralFormula gf)
		{
			variable_Base = gf.variable_Base;
			variable_Multiplier = gf.variable_Multiplier;
			variable_A = gf.variable_A;
			variable_B = gf.variable_B;
		}

		public virtual double GetOutput(int level)
		{
			// Sums a linear and an exponential part: A=2, B=5, Base=10, Multiplier=1.5 at level 2
			// gives 4 + 5 + 22.5 = 31.5, with Pow at float precision.
			return variable_A * level + variable_B + variable_Base * Mathf.Pow(variable_Multiplier, level);
		}
		public virtual double GetOutput(double val)
		{
			return 0;
		}

		public virtual double GetOutput()
		{
			return 0;
		}
	}
}
