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
		List<string> list;
		string text = "DamageIncrease:" + DamageIncrease;
		string text2 = string.Empty;
		int moduleStack = 0;
		float actualDamageIncrease = DamageIncrease;
		string desc2 = string.Empty;
		foreach (ModulePrototype modulePrototype in modules)
		{
			// The first DamageUp is this instance itself, already counted in the starting value;
			// only further copies stack.
			if (!thisFound && modulePrototype.GetType() == GetType())
			{
				thisFound = true;
				continue;
			}
			if (modulePrototype is DamageHeatUp)
			{
				string obj = text;
				text = obj + ":" + DamageHeatUpBonus[modulePrototype.level - 1] + "|DamageHeatUp";
				actualDamageIncrease += DamageHeatUpBonus[modulePrototype.level - 1];
				modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(DamageHeatUp), true));
			}
			if (modulePrototype is DamageUp)
			{
				string obj2 = text;
				text = obj2 + ":" + (modulePrototype as DamageUp).DamageIncrease * SelfStackPercent + "|DamageUp";
				actualDamageIncrease += (modulePrototype as DamageUp).DamageIncrease * SelfStackPercent;
			}
			LevelUp.MakeDescStringForMe(modulePrototype, ref moduleStack, ref text2);
		}
		if (moduleStack > 1)
		{
			text2 = text2 + ":x" + moduleStack;
		}
		List<string> list2 = desc;
		list = list2;
		int index = 0;
		string obj3 = list[0];
		list2[index] = obj3 + text + "\n" + text2 + "\n" + desc2 + "\n" + GetCostString(modules);
		return delegate(TowerStats ts)
		{
			// Base 0.25 with one DamageHeatUp bonus 0.1 gives Damage x1.35.
			ts.Damage *= 1f + actualDamageIncrease;
		};
	}
}
