using System;
using System.Collections.Generic;

/// <summary>
/// Base for modules that act when the tower kills a target (energy, extra souls, raised dead).
/// The effect takes the tower, the killed target and a modifier that scales the effect.
/// </summary>
public abstract class OnKillModule : ModulePrototype
{
    internal abstract Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);

    /// <summary>
    /// Combines the effect of one module per on-kill type into a single multicast action; extra
    /// copies count as stacks inside CalculateEffects. It is null if there are none.
    /// </summary>
    public static Action<TowerBase, ITarget, float> SumEffects(ModulePrototype[] modules)
    {
        Action<TowerBase, ITarget, float> result = null;
        var uniqueTypes = new List<Type>();
        foreach (var item in modules)
        {
            if (item is OnKillModule)
            {
                if (uniqueTypes.Contains(item.GetType())) continue;
                result += (item as OnKillModule).CalculateEffects(modules, out _, out _);
                uniqueTypes.Add(item.GetType());
            }
        }
        return result;
    }
}
