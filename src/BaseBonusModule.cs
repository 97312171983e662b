/*
 * Combines the always-on tower bonus modules into one action, one call per distinct module type.
 */
using System;
using System.Collections.Generic;

public abstract class BaseBonusModule : ModulePrototype
{     
    internal abstract Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc,
        out List<MTrine<Type, Type, bool>> modRelationships);    
    
    public static Action<TowerBase> SumEffects(ModulePrototype[] modules)
    {
        Action<TowerBase> resultAction = null;

        var added = new List<Type>();

        foreach (var module in modules)
        {
            if (module is BaseBonusModule)
            {
                // Duplicate types are skipped because each type's CalculateEffects scans the whole
                // array and stacks its own copies. Returns null when no bonus module is present.
                if (added.Contains(module.GetType()))
                {
                    continue;
                }                
                resultAction += (module as BaseBonusModule).CalculateEffects(modules, out _, out _);
                added.Add(module.GetType()); 
            }
        }
        return resultAction;
    }
}
