/*
 * Builds a stun that lands on every target in an on-kill area. CalculateEffects sums the base
 * duration, stacking copies of itself and the StunOnHit level bonus, and writes a description
 * string. The returned action buffs each target and scales its move speed by a tiny factor while
 * showing a stun visual. When that buff ends it restores the speed, removes the visual and adds a
 * second buff of the same type for the same duration, tagged Control.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EaseInOutBounce = DG.Tweening.Ease;

[CreateAssetMenu(fileName = "AOEStunOnKill_1", menuName = "Mode/AOEOnKill/AOEStunOnKill", order = 3)]
public class AOEStunOnKill : AOEOnKillModule
{
    [Tooltip("Продолжительность стуна")] public float Duration;

    /// <summary>
    /// The factor is kept nonzero so the end handler can divide by it and get the original speed
    /// back.
    /// </summary>
    public const float SlowPercentage = 0.0001f;

    /// <summary>
    /// Indexed by StunOnHit level minus one. The values are seconds added straight to the duration.
    /// </summary>
    [Tooltip("Бонус к продолжительности от StunOnHit в процентах")]
    public float[] StunOnHitBonus;

    public override Action<TowerBase, ITarget, ITarget, float> CalculateEffects(ModulePrototype[] modules,
        out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        var selfAdded = false;
        desc = new List<string>
        {
            "AOEStunOnKill\n"
        };
        desc[0] += GetBasicStatsString(modules);

        var baseDurationString = "Duration:" + Duration;
        var baseAoeString = "AOE:" + AOE;

        string effectsString = null;
        var booster = string.Empty;
        var numberOfAdded = 0;


        var actualDuration = Duration;
        var actualAoe = AOE;

        foreach (var module in modules)
        {
            // The first module of exactly this type is taken to be this instance and skipped.
            // Later copies add Duration times SelfStackPercent.
            if (!selfAdded && module.GetType() == GetType())
            {
                selfAdded = true;
                continue;
            }


            if (module.GetType() == typeof(AOEStunOnKill))
            {
                baseDurationString += ":" + (module as AOEStunOnKill).Duration * SelfStackPercent +
                                      "|AOEStunOnKill";
                actualDuration += (module as AOEStunOnKill).Duration * SelfStackPercent;
            }

            // For example, a Duration of 1 and a level 1 StunOnHit with a first entry of 0.5 give
            // 1.5, which is then multiplied by the modifier when the action runs.
            if (module.GetType() == typeof(StunOnHit))
            {
                baseDurationString += ":" + StunOnHitBonus[module.level - 1] +
                                      "|StunOnHit";
                actualDuration += StunOnHitBonus[module.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(StunOnHit), true));
            }


            if (module is PercentDamage || module is Infest || module is Fear
                || module is SlowOnHit || module is StunOnHit || module is KnockBackOnHit)
            {
                effectsString += (!string.IsNullOrEmpty(effectsString) ? "\n" : string.Empty) +
                                 "|AOEStunOnKill|" + module.GetType();
            }


            LevelUp.MakeDescStringForMe(module, ref numberOfAdded, ref booster);

            if (module is AOEUp)
            {
                baseAoeString += ":" + AOEUpBonus[module.level - 1] + "|AOEUp";
                actualAoe += AOEUpBonus[module.level - 1];
            }
        }


        if (numberOfAdded > 1)
        {
            booster += ":x" + numberOfAdded;
        }

        desc[0] += baseAoeString + "\n" + baseDurationString + "\n" + booster + "\n" + effectsString + "\n" +
                   GetCostString(modules);

        return (tB, killedTarget, t, modifier) =>
        {
            // A single-stack buff. When it comes back null, no speed change or visual is applied.
            var mBuff = Buff.AddBuff(t, tB, GetType(), actualDuration * modifier, 1);
            if (mBuff != null)
            {
                mBuff.MyMovement.MoveSpeed *= SlowPercentage;
                EffectsVisualManager.Link.AddStunVisual(t);
                mBuff.OnEnd += () =>
                {
                    EffectsVisualManager.Link.RemoveStunVisual(t);
                    mBuff.MyMovement.MoveSpeed /= SlowPercentage;
                    // The follow-up buff has the same length as the stun and is tagged Control.
                    // The flags passed with it are handled inside Buff.
                    var debuff = Buff.AddBuff(t, tB, GetType(), actualDuration * modifier, 0,
                        BuffTag.Control, true);
                };
            }
        };
    }
}
