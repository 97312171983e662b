/*
 * Builds an on-hit effect that grants the tower energy in proportion to the damage it deals, along
 * with its description text. CalculateEffects stacks further EnergyOnHit copies and EnergyOnKill
 * levels from the tower's module array into one rate. The returned closure converts each hit's
 * damage into energy using the target unit's EnergyCollect and MaxHP.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "EnergyOnHit_1", menuName = "Mode/OnHit/EnergyOnHit", order = 1)]
public class EnergyOnHit : OnHitModule
{
    [Tooltip("Энергии за ед урона")]
    public float EnergyIncrease = 0;
    [ReadOnly]
    [Tooltip("референсное значение EnergyPerDmg")]
    public float EnergyPerDmgRef;
    [Tooltip("Бонус к BaseEnergyPerDmg от EnergyOnKill в процентах")]
    public float[] EnergyOnKillBonus;

    private const float v = 2.25f;
    private const float Ec = 1000;
    private const float n = 2;

    internal override Action<TowerBase, ITarget, float, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        var thisisit = false;

        desc = new List<string>();
        desc.Add("EnergyOnHit\n");
        desc[0] += GetBasicStatsString(modules);
		string property1 = "EnergyIncrease:" + EnergyIncrease;
        string property2 = string.Empty;
        int levelsSum = 0;

        modRelationships = new List<MTrine<Type, Type, bool>>();

        float actualEnergyIncrease = EnergyIncrease;
        string property3 = string.Empty;

        foreach (var mp in modules)
        {
            if (!thisisit && mp.GetType() == this.GetType())
            {
                thisisit = true;
                continue;
            }
            // EnergyOnKill adds the bonus for its level, with level 1 reading element 0; further
            // EnergyOnHit copies add their rate times this instance's SelfStackPercent.
            if (mp is EnergyOnKill)
            {
                property1 += ":" + EnergyOnKillBonus[mp.level - 1] + "|EnergyOnKill";
                actualEnergyIncrease += EnergyOnKillBonus[mp.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(this.GetType(), typeof(EnergyOnKill), true));
            }
            if (mp is EnergyOnHit)
            {
                property1 += ":" + (mp as EnergyOnHit).EnergyIncrease * SelfStackPercent + "|EnergyOnHit";
                actualEnergyIncrease += (mp as EnergyOnHit).EnergyIncrease * SelfStackPercent;
                modRelationships.Add(new MTrine<Type, Type, bool>(this.GetType(), typeof(EnergyOnHit), false));
            }

            LevelUp.MakeDescStringForMe(mp, ref levelsSum, ref property2);
        }

        if (levelsSum > 1) property2 += ":x" + levelsSum;
		desc [0] += property1 + "\n" + property2 + "\n" + property3 + "\n" + GetCostString(modules);

        return delegate(TowerBase tB, ITarget t, float dmg, float ecModif) 
                {
                    // Energy per damage point is EnergyCollect × rate ÷ MaxHP: EnergyCollect 10,
                    // rate 1 and MaxHP 200 give 0.05, so a 50-damage hit adds 2.5. The target must
                    // be a UnitTarget carrying a UnitBase.
                    float epd = ((t as UnitTarget).gameObject.GetComponent<UnitBase>()).EnergyCollect;
                    epd *= (actualEnergyIncrease / t.MaxHP);

                    tB.Energy += (dmg * epd);
                };
    }

    void OnValidate()
    {
        // Editor-time reference value: AddOnCost 0.4 gives 0.4 × 2.25 ÷ 4000 = 0.000225.
        EnergyPerDmgRef = AddOnCost*v/(4*Ec);
    }
}
