/*
 * Base for modules that act when a tower hits a target; SumEffects chains one CalculateEffects
 * delegate for each distinct on-hit type.
 */
using System;
using System.Collections.Generic;

public abstract class OnHitModule : ModulePrototype
{
    internal abstract Action<TowerBase, ITarget, float, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);

    public static Action<TowerBase, ITarget, float, float> SumEffects(ModulePrototype[] modules)
    {        
        var result = default(Action<TowerBase, ITarget, float, float>);
        var uniqueTypes = new List<Type>();
        foreach (var item in modules)
        {
            if (item is OnHitModule)
            {
                // Later modules of an already-seen type are skipped, since each CalculateEffects
                // folds in its copies from the same array; the result stays null when no on-hit
                // module is present.
                if (uniqueTypes.Contains(item.GetType())) continue;
                result += (item as OnHitModule).CalculateEffects(modules, out _, out _);
                uniqueTypes.Add(item.GetType());
            }
        }
        return result;
    }
}
