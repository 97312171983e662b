/*
 * Builds the cost-reduction effect and description for a tower from its module list. Extra
 * CostDecrease copies combine multiplicatively rather than by simple addition. The returned
 * delegate scales TowerStats.Cost down by the combined fraction and truncates the result to an
 * int.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "CostDecrease_1", menuName = "Mode/StaticBonus/CostDecrease", order = 3)]
public class CostDecrease : StaticBonusModule
{
	public float CostDecreasePercentage;

	internal override Action<TowerStats> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
	{
		modRelationships = new List<MTrine<Type, Type, bool>>();
		bool thisFound = false;
		desc = new List<string>();
		desc.Add("CostDecrease\n");
		desc[0] += GetBasicStatsString(modules);
		string costDecreasePercentageString = "CostDecreasePercentage:" + CostDecreasePercentage;
		string booster = string.Empty;
		int moduleStack = 0;
		float actualCostDecreasePercentage = CostDecreasePercentage;
		string desc2 = string.Empty;
		foreach (ModulePrototype modulePrototype in modules)
		{
			if (!thisFound && modulePrototype.GetType() == GetType())
			{
				thisFound = true;
				continue;
			}
			if (modulePrototype is CostDecrease)
			{
				// Each extra copy only reduces what is left of the cost. At 0.2 already applied, a
				// copy of 0.1 adds 0.1 - 0.2*0.1 = 0.08, so the total reaches 0.28, the same as 1
				// - 0.8*0.9. SelfStackPercent does not apply here.
				float addedDecrease = (modulePrototype as CostDecrease).CostDecreasePercentage - actualCostDecreasePercentage * (modulePrototype as CostDecrease).CostDecreasePercentage;
				costDecreasePercentageString += ":" + addedDecrease + "|CostDecrease";
				actualCostDecreasePercentage += addedDecrease;
			}
			LevelUp.MakeDescStringForMe(modulePrototype, ref moduleStack, ref booster);
		}
		if (moduleStack > 1)
		{
			booster += ":x" + moduleStack;
		}
		desc[0] += costDecreasePercentageString + "\n" + booster + "\n" + desc2 + "\n" + GetCostString(modules);
		return delegate(TowerStats tS)
		{
			// The int cast drops the fraction. A cost of 100 at 0.28 becomes 72, and a cost of 101
			// becomes 72 as well, since 72.72 is cut to 72.
			tS.Cost = (int)(tS.Cost * (1f - actualCostDecreasePercentage));
		};
	}
}
