/*
 * Builds an on-hit effect that deals extra damage as a fraction of the target's health and can
 * pass that damage on to an energy effect. CalculateEffects raises the fraction with DamageUp
 * levels, switches from current to maximum health when another PercentDamage is present, and
 * captures the first EnergyOnHit delegate. The returned closure applies the damage through a
 * long-lived buff.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "PercentDamage_1", menuName = "Mode/OnHit/PercentDamage", order = 2)]
public class PercentDamage : OnHitModule
{
    [Tooltip("Процент от Хп каторый нанесется доп уроном за каждую единицу базового урона")]
    public float BasePercent;
    [Tooltip("Бонус к BasePercent от DamageUp в процентах")]
    public float[] DamageUpBonus;
    [Tooltip("модификатор эффекта EnergyOnHit")]
    public float EnergyOnHitModifier;

    internal override Action<TowerBase, ITarget, float, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        var thisisit = false;

        desc = new List<string>();
        desc.Add("PercentDamage\n");
        desc[0] += GetBasicStatsString(modules);
		string property1 = "BasePercent:" + BasePercent;
        string property2 = null;
        string property3 = string.Empty;
        int levelsSum = 0;

        modRelationships = new List<MTrine<Type, Type, bool>>();

        float actualPercent = BasePercent;
        bool FromMaxHp = false;

        Action<TowerBase, ITarget, float, float> EnAction = null;

        // pdCount counts the PercentDamage copies after the first one, which is skipped as this
        // module. Only the first extra copy changes behaviour and is recorded as true; later ones
        // are recorded as false and add no percentage.
        for (int i = 0, pdCount = 0; i < modules.Length; i++)
        {
            var mp = modules[i];

            if (!thisisit && mp.GetType() == this.GetType())
            {
                thisisit = true;
                continue;
            }
            // This is an exact type match, so subclasses of DamageUp are not counted; the bonus is
            // read at level minus one.
            if (mp.GetType() == typeof(DamageUp))
            {
                property1 += ":" + (DamageUpBonus[mp.level - 1] + "|DamageUp");
                actualPercent += DamageUpBonus[mp.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(mp.GetType(), typeof(DamageUp), true));
            }
            if (mp.GetType() == typeof(PercentDamage))
            {
                if (pdCount < 1)
                {
                    property2 += (string.IsNullOrEmpty(property2) ? string.Empty : "\n") + "|PercentDamage|PercentDamage";
                    FromMaxHp = true;
                    modRelationships.Add(new MTrine<Type, Type, bool>(mp.GetType(), typeof(PercentDamage), true));
                }
                else
                    modRelationships.Add(new MTrine<Type, Type, bool>(mp.GetType(), typeof(PercentDamage), false));
                pdCount++;
            }
            if (mp.GetType() == typeof(EnergyOnHit) && EnAction == null)
            {
                property2 += (string.IsNullOrEmpty(property2) ? string.Empty : "\n") + "|PercentDamage|EnergyOnHit";
                EnAction = (mp as EnergyOnHit).CalculateEffects(modules, out var desc2, out var mr);
            }

            LevelUp.MakeDescStringForMe(mp, ref levelsSum, ref property3);
        }

        if (levelsSum > 1) property3 += ":x" + levelsSum;
		desc [0] += property1 + "\n" + property3 + "\n" + property2 + "\n" + GetCostString(modules);

        var action = (Action<TowerBase, ITarget, float, float>)delegate (TowerBase tB, ITarget t, float dmg, float modifier)
        {
            // Damage is dealt only when AddBuff returns a buff, which is given a float.MaxValue
            // lifetime.
            Buff myBuff = Buff.AddBuff(t, tB, GetType(), float.MaxValue, 1, BuffTag.None);            
            if (myBuff != null) 
            {
                // A percent of 0.05 at modifier 1 against 400 of 1000 HP deals 20 on the
                // current-HP basis and 50 on the max-HP basis. The target must be a UnitTarget for
                // the cast below.
                var HealthBasedDmg = FromMaxHp ? t.MaxHP * actualPercent * modifier : t.HP * actualPercent * modifier;
                (t as UnitTarget).TakeDamage(HealthBasedDmg, DamageType.NORMAL, tB.MyElement);
                EnAction?.Invoke(tB, t, HealthBasedDmg, EnergyOnHitModifier);
            }
        };

        return action;
    }
}
