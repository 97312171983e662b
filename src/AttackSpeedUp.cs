/*
 * Builds the effect and the description text for an attack speed bonus module on a tower.
 * CalculateEffects walks the tower's full module list and adds bonuses from AttackSpeedHeatUp
 * modules and from further AttackSpeedUp copies to this module's base increase. It writes a
 * one-entry description and records its link to AttackSpeedHeatUp. It returns a delegate that
 * later scales TowerStats.AtkSpeed by the final total.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "AttackSpeedUp_1", menuName = "Mode/StaticBonus/AttackSpeedUp", order = 2)]
public class AttackSpeedUp : StaticBonusModule
{
	[Tooltip("Увеличение скорости атаки в процентах")]
	public float AttackSpeedIncrease;

	[Tooltip("бонус к AttackSpeedIncrease от AttackSpeedHeatUp в процентах")]
	public float[] AttackSpeedHeatUpBonus;

	internal override Action<TowerStats> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
	{
		modRelationships = new List<MTrine<Type, Type, bool>>();
		bool thisFound = false;
		desc = new List<string>();
		desc.Add("AttackSpeedUp\n");
		desc[0] += GetBasicStatsString(modules);
		string attackSpeedIncreaseString = "AttackSpeedIncrease:" + AttackSpeedIncrease;
		string booster = string.Empty;
		int moduleStack = 0;
		float actualAtkSpeedIncrease = AttackSpeedIncrease;
		string desc2 = string.Empty;
		foreach (ModulePrototype modulePrototype in modules)
		{
			// The first module of this exact type stands for this module itself and is skipped, so
			// only later copies count as stacks. Matching is by type, not by reference.
			if (!thisFound && modulePrototype.GetType() == GetType())
			{
				thisFound = true;
				continue;
			}
			if (modulePrototype is AttackSpeedHeatUp)
			{
				// The bonus is indexed by level - 1, so a HeatUp module's level must run from 1 to
				// the length of AttackSpeedHeatUpBonus.
				attackSpeedIncreaseString += ":" + AttackSpeedHeatUpBonus[modulePrototype.level - 1] + "|AttackSpeedHeatUp";
				actualAtkSpeedIncrease += AttackSpeedHeatUpBonus[modulePrototype.level - 1];
				modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(AttackSpeedHeatUp), true));
			}
			if (modulePrototype is AttackSpeedUp)
			{
				// Extra copies add only a SelfStackPercent share of their own increase. For
				// example, 0.1 with a share of 0.5 adds 0.05.
				attackSpeedIncreaseString += ":" + (modulePrototype as AttackSpeedUp).AttackSpeedIncrease * SelfStackPercent + "|AttackSpeedUp";
				actualAtkSpeedIncrease += (modulePrototype as AttackSpeedUp).AttackSpeedIncrease * SelfStackPercent;
			}
			LevelUp.MakeDescStringForMe(modulePrototype, ref moduleStack, ref booster);
		}
		// LevelUp.MakeDescStringForMe updates moduleStack and booster through ref; the multiplier
		// suffix is only written once more than one module has been counted.
		if (moduleStack > 1)
		{
			booster += ":x" + moduleStack;
		}
		desc[0] += attackSpeedIncreaseString + "\n" + booster + "\n" + desc2 + "\n" + GetCostString(modules);
		// The delegate captures the total after the loop. Base 0.1, plus a HeatUp bonus of 0.1,
		// plus a 0.05 stack gives 0.25, so AtkSpeed is multiplied by 1.25.
		return delegate(TowerStats ts)
		{
			ts.AtkSpeed *= 1f + actualAtkSpeedIncrease;
		};
	}
}
