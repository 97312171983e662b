/*
 * Builds a damage bonus effect and description for a tower from its module list. It mirrors the
 * attack speed module. The base DamageIncrease gains a per-level bonus from each DamageHeatUp
 * module and a SelfStackPercent share from each extra DamageUp copy. The returned delegate
 * multiplies TowerStats.Damage by one plus the total.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "DamageUp_1", menuName = "Mode/StaticBonus/DamageUp", order = 4)]
public class DamageUp : StaticBonusModule
{
	[Tooltip("Увеличение урона в процентах")]
	public float DamageIncrease;

	[Tooltip("бонус к DamageIncrease от DamageHeatUp")]
	public float[] DamageHeatUpBonus;

	internal override Action<TowerStats> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
	{
		modRelationships = new List<MTrine<Type, Type, bool>>();
		bool thisFound = false;
		desc = new List<string>();
		desc.Add("DamageUp\n");
		desc[0] += GetBasicStatsString(modules);
		string damageIncreaseString = "DamageIncrease:" + DamageIncrease;
		string booster = string.Empty;
		int moduleStack = 0;
		float actualDamageIncrease = DamageIncrease;
		string desc2 = string.Empty;
		foreach (ModulePrototype modulePrototype in modules)
		{
			// The first DamageUp in the list is treated as this module and skipped, so it is not
			// counted twice as its own stack.
			if (!thisFound && modulePrototype.GetType() == GetType())
			{
				thisFound = true;
				continue;
			}
			// The "is" checks also match subclasses, unlike the exact type checks in
			// CriticalStrike and RangeUp. The array index is level - 1.
			if (modulePrototype is DamageHeatUp)
			{
				damageIncreaseString += ":" + DamageHeatUpBonus[modulePrototype.level - 1] + "|DamageHeatUp";
				actualDamageIncrease += DamageHeatUpBonus[modulePrototype.level - 1];
				modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(DamageHeatUp), true));
			}
			// A second DamageUp of 0.2 with SelfStackPercent 0.5 adds 0.1, which shows in the text
			// as ":0.1|DamageUp".
			if (modulePrototype is DamageUp)
			{
				damageIncreaseString += ":" + (modulePrototype as DamageUp).DamageIncrease * SelfStackPercent + "|DamageUp";
				actualDamageIncrease += (modulePrototype as DamageUp).DamageIncrease * SelfStackPercent;
			}
			LevelUp.MakeDescStringForMe(modulePrototype, ref moduleStack, ref booster);
		}
		if (moduleStack > 1)
		{
			booster += ":x" + moduleStack;
		}
		desc[0] += damageIncreaseString + "\n" + booster + "\n" + desc2 + "\n" + GetCostString(modules);
		// With a total of 0.3, a Damage value of 50 becomes 65. The delegate multiplies, so its
		// effect compounds with other multipliers applied before or after it.
		return delegate(TowerStats ts)
		{
			ts.Damage *= 1f + actualDamageIncrease;
		};
	}
}
