/*
 * Base class for modules whose effect is a fixed change to tower stats. SumEffects makes one
 * multicast delegate from a tower's modules. Each CalculateEffects override reads the whole list
 * and folds in its own duplicates, so SumEffects calls it only once per concrete type, in order of
 * first appearance. When there are no static bonus modules, the result is null.
 */
using System;
using System.Collections.Generic;

public abstract class StaticBonusModule : ModulePrototype
{
	public static Action<TowerStats> SumEffects(ModulePrototype[] modules)
	{
		Action<TowerStats> action = null;
		List<Type> added = new List<Type>();
		foreach (ModulePrototype modulePrototype in modules)
		{
			if (modulePrototype is StaticBonusModule)
			{
				// A second module of the same type is skipped here, since the first call already
				// counted it as a stack. Calling again would apply that type's effect twice.
				if (!added.Contains(modulePrototype.GetType()))
				{
					action += (modulePrototype as StaticBonusModule).CalculateEffects(modules, out _, out _);
					added.Add(modulePrototype.GetType());
				}
				else
				{
					continue;
				}
			}
		}
		return action;
	}

	internal abstract Action<TowerStats> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);
}
