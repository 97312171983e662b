/*
 * Gives a tower a stacking attack speed buff on every attack. CalculateEffects adds truncated
 * stack counts from extra copies of itself and the AttackSpeedUp level bonus to the per-stack
 * percentage, and builds the description text. The returned action subscribes a handler to the
 * tower's attack event. Each attack adds a timed stack to the tower and raises its first
 * attacker's speed by a fixed share of base attack speed, and the same amount is taken off when
 * the stack ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EaseInOutBounce = DG.Tweening.Ease;

[CreateAssetMenu(fileName = "AttackSpeedHeatUp_1", menuName = "Mode/BaseBonus/AttackSpeedHeatUp", order = 1)]
public class AttackSpeedHeatUp : BaseBonusModule
{
    [Tooltip("Время бафа")] public float Duration;

    [Tooltip("максимальное количество стаков этого бафа")]
    public int MaxStacks;

    [Tooltip("Доп скорость атаки за каждый выстрел как процент от оригинальной скорости атаки ")]
    public float AttackSpeedPercentBonusPerBuff;
    
    /// <summary>
    /// Indexed by AttackSpeedUp level minus one and added to the per-stack fraction.
    /// </summary>
    [Tooltip("Бонус к AttackSpeedPercentBonusPerBuff от AttackSpeedUp в процентах")]
    public float[] AttackSpeedUpBonus;


    internal override Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc,
        out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        var selfAdded = false;
        desc = new List<string>
        {
            "AttackSpeedHeatUp\n"
        };
        desc[0] += GetBasicStatsString(modules);

        var durationString = "Duration:" + Duration;
        var maxStackString = "MaxStacks:" + MaxStacks;

        var booster = string.Empty;
        var numberOfAdded = 0;


        var attackSpeedPercentBonusPerBuffString = "AttackSpeedPercentBonusPerBuff:" + AttackSpeedPercentBonusPerBuff;
        var actualAttackSpeedPercentBonusPerBuff = AttackSpeedPercentBonusPerBuff;
        var actualMaxStacks = MaxStacks;
        
        var indicatorString = string.Empty;
        foreach (var module in modules)
        {
            if (!selfAdded && module.GetType() == GetType())
            {
                selfAdded = true;
                continue;
            }

            // Extra copies add MaxStacks times SelfStackPercent, truncated by the int cast. For
            // example, 5 times 0.5 gives 2.
            if (module.GetType() == typeof(AttackSpeedHeatUp))
            {
                maxStackString += ":" + (int) ((module as AttackSpeedHeatUp).MaxStacks * SelfStackPercent) +
                                  "|AttackSpeedHeatUp";
                actualMaxStacks += (int) ((module as AttackSpeedHeatUp).MaxStacks * SelfStackPercent);
            }

            if (module.GetType() == typeof(AttackSpeedUp))
            {
                attackSpeedPercentBonusPerBuffString += ":" + AttackSpeedUpBonus[module.level - 1] + "|AttackSpeedUp";
                actualAttackSpeedPercentBonusPerBuff += AttackSpeedUpBonus[module.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(AttackSpeedUp), true));
            }
            
            LevelUp.MakeDescStringForMe(module, ref numberOfAdded, ref booster);
        }
        
        
        if (numberOfAdded > 1)
        {
            booster += ":x" + numberOfAdded;
        }
        
        desc[0] += durationString + "\n" + maxStackString + "\n" + attackSpeedPercentBonusPerBuffString + "\n" +
                   booster + "\n" + indicatorString + "\n" + GetCostString(modules); 

        // Each call adds one more attack handler, so it should run once per tower.
        return tB =>
        {
            tB.OnAttackTower += (tB2, t2) =>
            {
                // The buff is placed on the tower itself and capped at actualMaxStacks. A null
                // result means no stack was added and no bonus is applied.
                var mBuff = Buff.AddBuff(tB2, tB2, GetType(), Duration, actualMaxStacks);
                if (mBuff != null)
                {
                    // The bonus is worked out from base attack speed, so stacks add up linearly.
                    // For example, a base of 2 and a fraction of 0.1 give +0.2 per stack.
                    var attackSpeedBonus = tB2.BaseAttackSpeed * actualAttackSpeedPercentBonusPerBuff;
                    tB2.MyAttackers[0].AttackSpeed += attackSpeedBonus;
                    // The captured amount is subtracted, so a stack ending undoes exactly what it
                    // added.
                    mBuff.OnEnd += () => { tB2.MyAttackers[0].AttackSpeed -= attackSpeedBonus; };
                }
            };
        };
    }
}
