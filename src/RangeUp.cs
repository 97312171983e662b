/*
 * Builds a range bonus effect and description for a tower from its module list. The base
 * RangeIncrease gains a per-level bonus from each AOEUp module and a SelfStackPercent share from
 * each extra RangeUp copy. The returned delegate multiplies TowerStats.Range by one plus the
 * total.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "RangeUp_1", menuName = "Mode/StaticBonus/RangeUp", order = 5)]
public class RangeUp : StaticBonusModule
{
	[Tooltip("Увеличение радиуса атаки в процентах")]
	public float RangeIncrease;

	[Tooltip("бонус к RangeIncrease от AOEUp в процентах")]
	public float[] AOEUpBonus;

	internal override Action<TowerStats> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
	{
		modRelationships = new List<MTrine<Type, Type, bool>>();
		bool thisFound = false;
		desc = new List<string>();
		desc.Add("RangeUp\n");
		desc[0] += GetBasicStatsString(modules);
		string rangeIncreaseString = "RangeIncrease:" + RangeIncrease;
		float actualRangeIncrease = RangeIncrease;
		string desc2 = string.Empty;
		string booster = string.Empty;
		int moduleStack = 0;
		foreach (ModulePrototype modulePrototype in modules)
		{
			if (!thisFound && modulePrototype.GetType() == GetType())
			{
				thisFound = true;
				continue;
			}
			// Exact type equality is used here, so subclasses of AOEUp add no bonus. The
			// AOEUpBonus index is level - 1.
			if (modulePrototype.GetType() == typeof(AOEUp))
			{
				rangeIncreaseString += ":" + AOEUpBonus[modulePrototype.level - 1] + "|AOEUp";
				actualRangeIncrease += AOEUpBonus[modulePrototype.level - 1];
				modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(AOEUp), true));
			}
			// Since the first RangeUp was skipped above, this branch only sees later copies. A
			// copy of 0.2 with a share of 0.5 adds 0.1.
			if (modulePrototype.GetType() == typeof(RangeUp))
			{
				rangeIncreaseString += ":" + (modulePrototype as RangeUp).RangeIncrease * SelfStackPercent + "|RangeUp";
				actualRangeIncrease += (modulePrototype as RangeUp).RangeIncrease * SelfStackPercent;
			}
			LevelUp.MakeDescStringForMe(modulePrototype, ref moduleStack, ref booster);
		}
		if (moduleStack > 1)
		{
			booster += ":x" + moduleStack;
		}
		desc[0] += rangeIncreaseString + "\n" + booster + "\n" + desc2 + "\n" + GetCostString(modules);
		// With a total of 0.15, a range of 10 becomes 11.5.
		return delegate(TowerStats ts)
		{
			ts.Range *= 1f + actualRangeIncrease;
		};
	}
}
