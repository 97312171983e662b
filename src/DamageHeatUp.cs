/*
 * Gives a tower a stacking damage buff on every attack. CalculateEffects adds truncated stack
 * counts from extra copies of itself and the DamageUp level bonus to the per-stack damage
 * fraction, and builds the description text. The returned action hooks the tower's attack event.
 * Each attack adds a timed stack to the tower and raises its first attacker's damage by a fixed
 * share of base damage, and the same amount is removed when the stack ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EaseInOutBounce = DG.Tweening.Ease;

[CreateAssetMenu(fileName = "DamageHeatUp_1", menuName = "Mode/BaseBonus/DamageHeatUp", order = 2)]
public class DamageHeatUp : BaseBonusModule
{
    [Tooltip("Время бафа")] public float Duration;

    [Tooltip("максимальное количество стаков этого бафа")]
    public int MaxStacks;

    [Tooltip("Доп урон за каждый выстрел как процент от урона вышки")]
    public float DamagePercentBonusPerBuff;
    
    /// <summary>
    /// Indexed by DamageUp level minus one and added to the per-stack fraction.
    /// </summary>
    [Tooltip("Бонус к DamagePercentBonusPerBuff от DamageUp  в процентах")]
    public float[] DamageUpBonus;

    internal override Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc,
        out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        var selfAdded = false;
        desc = new List<string>
        {
            "DamageHeatUp\n"
        };
        desc[0] += GetBasicStatsString(modules);

        var durationString = "Duration:" + Duration;
        var maxStackString = "MaxStacks:" + MaxStacks;

        var booster = string.Empty;
        var numberOfAdded = 0;


        var damagePercentBonusPerBuffString = "DamagePercentBonusPerBuff:" + DamagePercentBonusPerBuff;
        var actualDamagePercentBonusPerBuff = DamagePercentBonusPerBuff;
        var actualMaxStacks = MaxStacks;
        
        var indicatorString = string.Empty;
        foreach (var module in modules)
        {
            // The first module of exactly this type stands for this instance and is skipped, so
            // only extra copies raise the stack cap.
            if (!selfAdded && module.GetType() == GetType())
            {
                selfAdded = true; 
                continue;
            }

            if (module .GetType() == typeof(DamageHeatUp))
            {
                maxStackString += ":" + (int) ((module as DamageHeatUp).MaxStacks * SelfStackPercent) +
                                  "|DamageHeatUp";
                // The int cast truncates. For example, MaxStacks 3 with SelfStackPercent 0.5 adds
                // 1.
                actualMaxStacks += (int) ((module as DamageHeatUp).MaxStacks * SelfStackPercent);
            }

            if (module.GetType() == typeof(DamageUp))
            {
                damagePercentBonusPerBuffString += ":" + DamageUpBonus[module.level - 1] + "|DamageUp";
                actualDamagePercentBonusPerBuff += DamageUpBonus[module.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(DamageUp), true));
            }

            LevelUp.MakeDescStringForMe(module, ref numberOfAdded, ref booster);
        }


        if (numberOfAdded > 1)
        {
            booster += ":x" + numberOfAdded;
        }

        desc[0] += maxStackString + "\n" + durationString + "\n" + damagePercentBonusPerBuffString + "\n" +
                  booster + "\n" + indicatorString + "\n" + GetCostString(modules);

        // Every invocation subscribes another attack handler, so it should run once per tower.
        return tB =>
        {
            tB.OnAttackTower += (tB2, t2) =>
            {
                var mBuff = Buff.AddBuff(tB2, tB2, GetType(), Duration, actualMaxStacks);
                if (mBuff != null)
                {
                    // Based on BaseDamage, so each stack adds the same amount. For example, base
                    // damage 40 and a fraction of 0.05 add 2 per stack.
                    var damageBonus = tB2.BaseDamage * actualDamagePercentBonusPerBuff;
                    tB2.MyAttackers[0].Damage += damageBonus;
                    // Subtracting the captured amount keeps the damage exact when stacks end in
                    // any order.
                    mBuff.OnEnd += () => { tB2.MyAttackers[0].Damage -= damageBonus; };
                }
            };
        };
    }
}
