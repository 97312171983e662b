/*
 * Builds the damage part of an area effect that fires when a tower kills a target: each nearby
 * target takes a share of the killed target's maximum HP. CalculateEffects walks the tower's
 * module array once, adding stacking copies of itself and the DamageUp and DamageHeatUp level
 * bonuses to the damage share, and collecting at most one callback each from the energy, lives and
 * RaiseDead modules. In the same pass it builds a description string. The returned action is
 * called per target, and AOEOnKillModule.SumEffects chooses those targets and the radius.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EaseInOutBounce = DG.Tweening.Ease;

[CreateAssetMenu(fileName = "AOEDamageOnKill_1", menuName = "Mode/AOEOnKill/AOEDamageOnKill", order = 1)]
public class AOEDamageOnKill : AOEOnKillModule
{
    [Tooltip("Урон от взрыва как процент от ХП умершей цели")]
    public float DamagePercentage;
    /// <summary>
    /// Each bonus array is indexed by the boosting module's level minus one, so a level 1
    /// DamageHeatUp reads the first entry. Each array needs as many entries as the highest level in
    /// use.
    /// </summary>
    [Tooltip("Бонус к DamagePercentage от DamageHeatUp в процентах")]
    public float[] DamageHeatUpBonus;
    [Tooltip("Бонус к DamagePercentage от DamageUp в процентах")]
    public float[] DamageUpBonus;
    
    /// <summary>
    /// These four multipliers scale only the callbacks chained from other modules. They are applied
    /// together with the modifier handed to the returned action.
    /// </summary>
    [Tooltip("Модификатор эффекта EnergyOnHit")]
    public float EnergyOnHitModifier;
    [Tooltip("Модификатор эффекта EnergyOnKill")]
    public float EnergyOnKillModifier;
    [Tooltip("Модификатор эффекта LivesUpOnKill")]
    public float LivesUpOnKillModifier;
    [Tooltip("Модификатор эффекта RaiseDead")]
    public float RaiseDeadModifier;


    /// <summary>
    /// Returns an action taking the tower, the killed target, the target being hit and a strength
    /// modifier. It also fills desc with one summary line and modRelationships with a pair for each
    /// DamageUp or DamageHeatUp that boosted this module.
    /// </summary>
    public override Action<TowerBase, ITarget, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        var selfAdded = false;
        desc = new List<string>
        {
            "AOEDamageOnKill\n"
        };
        desc[0] += GetBasicStatsString(modules);

        var basePercentageString = "DamagePercentage:" + DamagePercentage;
        var baseAoeString = "AOE:" + AOE;

        string effectsString = null;
        var booster = string.Empty;
        var numberOfAdded = 0;


        Action<TowerBase, ITarget, float, float> EnergyOnHitAction = null;
        Action<TowerBase, ITarget, float> EnergyOnKillAction = null;
        Action<TowerBase, ITarget, float> LivesUpOnKillAction = null;
        Action<TowerBase, ITarget, float> RaiseDeadAction = null;


        // Start from this asset's own stats. Every bonus found in the loop is added on top of
        // them, so the bonuses add up rather than multiply.
        var actualDamagePercentage = DamagePercentage;
        var totalModifierMultiplier = 1f;
        var actualAoe = AOE;

        foreach (var module in modules)
        {
            // The first module of exactly this type is taken to be this instance and skipped. Any
            // later copy falls through and stacks.
            if (!selfAdded && module.GetType() == GetType())
            {
                selfAdded = true;
                continue;
            }


            // A second copy adds its DamagePercentage scaled by SelfStackPercent. For example, a
            // base of 0.1, a copy with 0.1 and SelfStackPercent 0.5 give 0.15.
            if (module is AOEDamageOnKill)
            {
                basePercentageString += ":" + (module as AOEDamageOnKill).DamagePercentage * SelfStackPercent +
                                        "|AOEDamageOnKill";
                actualDamagePercentage += (module as AOEDamageOnKill).DamagePercentage * SelfStackPercent;
            }

            if (module is DamageHeatUp)
            {
                basePercentageString += ":" + DamageHeatUpBonus[module.level - 1] + "|DamageHeatUp";
                actualDamagePercentage += DamageHeatUpBonus[module.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(DamageHeatUp), true));
            }

            if (module is DamageUp)
            {
                basePercentageString += ":" + DamageUpBonus[module.level - 1] + "|DamageUp";
                actualDamagePercentage += DamageUpBonus[module.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(DamageUp), true));
            }


            // The null check keeps only the first EnergyOnHit found. Its callback is built from
            // the whole module array, so that module handles its own stacking.
            if (module is EnergyOnHit && EnergyOnHitAction == null)
            {
                effectsString += (!string.IsNullOrEmpty(effectsString) ? "\n" : string.Empty) + "|AOEDamageOnKill|EnergyOnHit";
                EnergyOnHitAction = (module as EnergyOnHit).CalculateEffects(modules, out _, out _);
            }

            if (module is EnergyOnKill && EnergyOnKillAction == null)
            {
                effectsString += (!string.IsNullOrEmpty(effectsString) ? "\n" : string.Empty) + "|AOEDamageOnKill|EnergyOnKill";
                EnergyOnKillAction = (module as EnergyOnKill).CalculateEffects(modules, out _, out _);
            }

            if (module is LivesUpOnKill && LivesUpOnKillAction == null)
            {
                effectsString += (!string.IsNullOrEmpty(effectsString) ? "\n" : string.Empty) + "|AOEDamageOnKill|LivesUpOnKill";
                LivesUpOnKillAction = (module as LivesUpOnKill).CalculateEffects(modules, out _, out _);
            }

            if (module is RaiseDead && RaiseDeadAction == null)
            {
                effectsString += (!string.IsNullOrEmpty(effectsString) ? "\n" : string.Empty) + "|AOEDamageOnKill|RaiseDead";
                RaiseDeadAction = (module as RaiseDead).CalculateEffects(modules, out _, out _);
            }


            // These modules are only named in the description here. This action never applies
            // them.
            if (module is PercentDamage || module is Infest || module is Fear
                || module is SlowOnHit || module is StunOnHit || module is KnockBackOnHit)
            {
                effectsString += (!string.IsNullOrEmpty(effectsString) ? "\n" : string.Empty) +
                                 "|AOEDamageOnKill|" + module.GetType();
            }


            // Called for every module, including ones this class ignores. It updates the booster
            // text and the count through ref.
            LevelUp.MakeDescStringForMe(module, ref numberOfAdded, ref booster);

            if (module is AOEUp)
            {
                baseAoeString += ":" + AOEUpBonus[module.level - 1] + "|AOEUp";
                actualAoe += AOEUpBonus[module.level - 1];
            }
        }


        // The multiplier suffix is shown only when more than one module was counted.
        if (numberOfAdded > 1)
        {
            booster += ":x" + numberOfAdded;
        }

        desc[0] += baseAoeString + "\n" + basePercentageString + "\n" + booster + "\n" + effectsString + "\n" +
                   GetCostString(modules);
        actualDamagePercentage *= totalModifierMultiplier;
        return (tB, killedTarget, t, modifier) =>
        {
            // The damage scales with the killed target's maximum HP, not with the target being
            // hit. For example, MaxHP 500, a share of 0.2 and modifier 1 deal 100 to every target
            // in range.
            var damageDealt = killedTarget.MaxHP * actualDamagePercentage * modifier;
            (t as UnitTarget).TakeDamage(damageDealt, DamageType.NORMAL, tB.MyElement, null);
            EnergyOnHitAction?.Invoke(tB, t, damageDealt, EnergyOnHitModifier);
            // Kill-triggered callbacks run only when the hit pushes HP strictly below zero, so a
            // target left at exactly 0 does not trigger them.
            if (t.HP < 0)
            {
                EnergyOnKillAction?.Invoke(tB, t, modifier * EnergyOnKillModifier);
                LivesUpOnKillAction?.Invoke(tB, t, modifier * LivesUpOnKillModifier);
                RaiseDeadAction?.Invoke(tB, t, modifier * RaiseDeadModifier);
            }
        };
    }
}
