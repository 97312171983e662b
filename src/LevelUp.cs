using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raises the level of every other module in the set: each LevelUp adds its own level (at least
/// one) to them. It has no effect delegate; the other modules count it as a booster line.
/// </summary>
[CreateAssetMenu(fileName = "LevelUp_1", menuName = "Mode/LevelUp", order = 3)]
public class LevelUp : ModulePrototype
{
    /// <summary>
    /// The booster line the interaction label moves into a LevelUp bonus slot.
    /// </summary>
    public const string BOOSTER = "|LevelUp|LevelUp";

    /// <summary>
    /// Called by every module's CalculateEffects for each other module of the set. A LevelUp adds
    /// its level to count and starts the booster line; the caller appends ":x" + count when count
    /// is above 1. Other modules change nothing.
    /// </summary>
    public static void MakeDescStringForMe(ModulePrototype module, ref int count, ref string booster)
    {
        if (!(module is LevelUp))
            return;
        count += Mathf.Max(1, module.level);
        if (string.IsNullOrEmpty(booster))
            booster = BOOSTER;
    }

    /// <summary>
    /// Replaces the list with one of the same length and order in which every module other than
    /// LevelUp is swapped for its asset of the raised level. A module without that level takes
    /// the highest level found above its own, and one without any keeps its asset; null slots
    /// stay null. The list passed in is not changed.
    /// </summary>
    public static void LevelUpModules(ref List<ModulePrototype> modules)
    {
        int levels = 0;
        string booster = null;
        foreach (var module in modules)
            MakeDescStringForMe(module, ref levels, ref booster);

        if (levels == 0)
            return;

        var result = new List<ModulePrototype>(modules.Count);
        foreach (var module in modules)
            result.Add(GetRaised(module, levels));
        modules = result;
    }

    private static ModulePrototype GetRaised(ModulePrototype module, int levels)
    {
        if (module == null || module is LevelUp || MyAssetStaticManager.Link == null)
            return module;

        for (int lv = module.level + levels; lv > module.level; lv--)
        {
            var raised = MyAssetStaticManager.GetModuleByNameAndLevel(module.SpriteName, lv);
            if (raised != null)
                return raised;
        }
        return module;
    }

    /// <summary>
    /// Text for the interaction window, in the lines of a CalculateEffects description: the
    /// header, basic stats, the booster line with the total levels, one "|LevelUp|Name" line per
    /// other module type, and the cost.
    /// </summary>
    public string GetInteractionString(ModulePrototype[] modules)
    {
        string result = "LevelUp\n" + GetBasicStatsString(modules);
        string booster = string.Empty;
        string effects = null;
        int levels = 0;
        var listed = new List<Type>();

        foreach (var mp in modules)
        {
            MakeDescStringForMe(mp, ref levels, ref booster);
            if (mp is LevelUp || listed.Contains(mp.GetType()))
                continue;
            listed.Add(mp.GetType());
            effects += (string.IsNullOrEmpty(effects) ? string.Empty : "\n") + "|LevelUp|" + mp.SpriteName;
        }

        if (levels > 1) booster += ":x" + levels;
        return result + booster + "\n" + effects + "\n" + GetCostString(modules);
    }
}
