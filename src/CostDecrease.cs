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
		List<string> list;
		string text = "CostDecreasePercentage:" + CostDecreasePercentage;
		string text2 = string.Empty;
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
				// Each extra copy adds only the share left undiscounted: 0.2 then 0.2 gives 0.2 +
				// (0.2 - 0.2*0.2) = 0.36, which stays below 1 for values below 1.
				float num = (modulePrototype as CostDecrease).CostDecreasePercentage - actualCostDecreasePercentage * (modulePrototype as CostDecrease).CostDecreasePercentage;
				string obj = text;
				text = obj + ":" + num + "|CostDecrease";
				actualCostDecreasePercentage += num;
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
		string obj2 = list[index];
		list2[index] = obj2 + text + "\n" + text2 + "\n" + desc2 + "\n" + GetCostString(modules);
		return delegate(TowerStats tS)
		{
			// The cost is truncated toward zero after the discount, so 99 at 0.36 becomes 63.
			tS.Cost = (int)((float)tS.Cost * (1f - actualCostDecreasePercentage));
		};
	}
}
