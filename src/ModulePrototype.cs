/*
 * Base asset type for tower modules, holding each module's level, cost and flat tower stat
 * bonuses. It provides shared helpers that apply those bonuses and the added cost to TowerStats.
 * It also writes the description lines that subclasses build with the SEP and MOD separators.
 */
using UnityEngine;

public abstract class ModulePrototype : ScriptableObject
{
    [Tooltip("Уровень мода")]
    public int level;
    [Tooltip("Стоимость улучшения мода в золоте")]
    public int levelUpCost;
    [Tooltip("Добавочная стоимость вышки в процентах при использовании этого мода")]
    public float AddOnCost;
    [Tooltip("Бонус к урону вышки от этого модуля в процентах")]
    public float TowerDamageBonus;
    [Tooltip("Бонус к радиусу вышки от этого модуля в процентах")]
    public float TowerRangeBonus;
    [Tooltip("Бонус к скорости атаки вышки от этого модуля в процентах")]
    public float TowerAtkSpeedBonus;
    [Tooltip("Бонус к сплешу вышки от этого модуля в процентах")]
    public float TowerAOEBonus;
    [Tooltip("Процент стака с самим собой")]
    public float SelfStackPercent;

    public const string STATS = "stats";
    public const string SEP = ":";
    public const string MOD = "|";
    public const string NL = "\n";

    public string SpriteName { get { return GetType().Name; } }


    /// <summary>
    /// Bonuses from all non-null modules are added first and applied once, so damage bonuses of 0.1
    /// and 0.2 multiply Damage by 1.3 rather than 1.1 × 1.2.
    /// </summary>
    public static void ApplyDefaultBonus(ModulePrototype[] modules, TowerStats ts)
    {
        float tdb = 0, trb = 0, tasb = 0, taoeb = 0;

        foreach (var item in modules)
        {
            if (item == null) continue;
            tdb += item.TowerDamageBonus;
            trb += item.TowerRangeBonus;
            tasb += item.TowerAtkSpeedBonus;
            taoeb += item.TowerAOEBonus;
        }

        ts.Damage = ts.Damage * (1 + tdb);
        ts.Range = ts.Range * (1 + trb);
        ts.AtkSpeed = ts.AtkSpeed * (1 + tasb);
        ts.AOE = ts.AOE * (1 + taoeb);
    }

    public static void ApplyCostChange(ModulePrototype[] myModes, int level, TowerStats ts)
    {
        float cost = 0;

        // Only the first (level + 1) / 2 slots count, capped at the array length, so level 1 or 2
        // uses one slot and level 3 uses two. With BaseCost 100 and AddOnCost values of 0.15 and
        // 0.25 at level 3, Cost rises by 40, truncated to int.
        for (int i = 0; i < (level + 1) / 2 && i < myModes.Length; i++)
        {
            if (myModes[i] == null) continue;
            cost += myModes[i].AddOnCost;
        }

        ts.Cost += (int)(ts.BaseCost * cost);
    }

    public string GetBasicStatsString(ModulePrototype[] mods)
    {
        string result = string.Empty;
        float tdb = 0, trb = 0, tasb = 0, taoeb = 0;

        // Sums only modules of exactly this runtime type; mods must hold no null entries here,
        // since GetType is called on each one.
        foreach(var item in mods)
        {
            if (item.GetType() == this.GetType())
            {
                tdb += item.TowerDamageBonus;
                trb += item.TowerRangeBonus;
                tasb += item.TowerAtkSpeedBonus;
                taoeb += item.TowerAOEBonus;
            }
        }

        // When all four sums match, a single stats line is written, or nothing at all if they are
        // all zero.
        if (tdb == trb && trb == tasb && tasb == taoeb)
        {
            if (tdb == 0) return string.Empty;
            return STATS + SEP + tdb + NL;
        }

        if (tdb != 0) result += "TowerDamageBonus" + SEP + tdb + NL;
        if (trb != 0) result += "TowerRangeBonus" + SEP + trb + NL;
        if (tasb != 0) result += "TowerAtkSpeedBonus" + SEP + tasb + NL;
        if (taoeb != 0) result += "TowerAOEBonus" + SEP + taoeb + NL;

        return result;
    }

    public string GetCostString(ModulePrototype[] mods)
    {
        float result = 0;

        // Adds AddOnCost over same-type modules; a zero total produces an empty string instead of
        // a cost line.
        foreach (var item in mods)
            if (item.GetType() == this.GetType())
                result += item.AddOnCost;

        if (result == 0) return string.Empty;
        return "AddOnCost" + SEP + result;
    }
}
