using System;
using System.Collections.Generic;

/// <summary>
/// Base for modules that put a buff (slow, stun, infestation, fear) on the target that was hit.
/// The effect takes the tower, the target and a modifier that scales the buff.
/// </summary>
public abstract class OnHitBuffModule : ModulePrototype
{
    internal abstract Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);

    /// <summary>
    /// Combines the effect of one module per on-hit buff type into a single multicast action;
    /// extra copies count as stacks inside CalculateEffects. It is null if there are none.
    /// </summary>
    public static Action<TowerBase, ITarget, float> SumEffects(ModulePrototype[] modules)
    {
        Action<TowerBase, ITarget, float> result = null;
        var uniqueTypes = new List<Type>();
        foreach (var item in modules)
        {
            if (item is OnHitBuffModule)
            {
                if (uniqueTypes.Contains(item.GetType())) continue;
                result += (item as OnHitBuffModule).CalculateEffects(modules, out _, out _);
                uniqueTypes.Add(item.GetType());
            }
        }
        return result;
    }
}
