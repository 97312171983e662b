using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "EnergyOnKill_1", menuName = "Mode/OnKill/EnergyOnKill", order = 1)]
public class EnergyOnKill : OnKillModule
{
    [Tooltip("Доля энергии убитого юнита, которую получает вышка")]
    public float EnergyIncrease;
    [Tooltip("Бонус к EnergyIncrease от EnergyOnHit в процентах")]
    public float[] EnergyOnHitBonus;

    /// <summary>
    /// Builds the energy gain on a kill: the tower gets the killed unit's EnergyCollect times the
    /// total increase. Extra copies add at SelfStackPercent and are marked false in the
    /// relationships; an EnergyOnHit adds its bonus.
    /// </summary>
    internal override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        var thisisit = false;

        desc = new List<string>();
        desc.Add("EnergyOnKill\n");
        desc[0] += GetBasicStatsString(modules);
        string property1 = "EnergyIncrease:" + EnergyIncrease;
        string property2 = string.Empty;
        string property3 = string.Empty;
        int levelsSum = 0;

        float actualEnergyIncrease = EnergyIncrease;

        foreach (var mp in modules)
        {
            if (!thisisit && mp.GetType() == this.GetType())
            {
                thisisit = true;
                continue;
            }
            if (mp is EnergyOnHit)
            {
                property1 += ":" + EnergyOnHitBonus[mp.level - 1] + "|EnergyOnHit";
                actualEnergyIncrease += EnergyOnHitBonus[mp.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(this.GetType(), typeof(EnergyOnHit), true));
            }
            if (mp is EnergyOnKill)
            {
                property1 += ":" + (mp as EnergyOnKill).EnergyIncrease * SelfStackPercent + "|EnergyOnKill";
                actualEnergyIncrease += (mp as EnergyOnKill).EnergyIncrease * SelfStackPercent;
                modRelationships.Add(new MTrine<Type, Type, bool>(this.GetType(), typeof(EnergyOnKill), false));
            }

            LevelUp.MakeDescStringForMe(mp, ref levelsSum, ref property2);
        }

        if (levelsSum > 1) property2 += ":x" + levelsSum;
        desc[0] += property1 + "\n" + property2 + "\n" + property3 + "\n" + GetCostString(modules);

        return delegate (TowerBase tB, ITarget t, float modifier)
        {
            // Needs the target to be a UnitTarget with a UnitBase; other targets give nothing.
            var unit = (t as UnitTarget)?.GetComponent<UnitBase>();
            if (unit == null)
                return;
            // A unit with EnergyCollect 10, increase 0.5 and modifier 1 gives the tower 5.
            tB.Energy += unit.EnergyCollect * actualEnergyIncrease * modifier;
        };
    }
}
