/*
 * Builds a slow that lands on every target in an on-kill area. CalculateEffects adds stacking
 * copies of itself to the duration and the SlowOnHit level bonus to the slow fraction, and writes
 * a description string listing the hit effects present. The returned action puts a single-stack
 * buff on each target. It cuts move speed by the slow fraction and undoes the cut when the buff
 * ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EaseInOutBounce = DG.Tweening.Ease;

[CreateAssetMenu(fileName = "AOESlowOnKill_1", menuName = "Mode/AOEOnKill/AOESlowOnKill", order = 2)]
public class AOESlowOnKill : AOEOnKillModule
{
    [Tooltip("Продолжительность замедления")]
    public float Duration;
    [Tooltip("Процент замедления")]
    public float SlowPercentage;
    /// <summary>
    /// Indexed by SlowOnHit level minus one. The values are fractions added straight to
    /// SlowPercentage.
    /// </summary>
    [Tooltip("Бонус к замедлению от SlowOnHit в процентах")]
    public float[] SlowOnHitBonus;


    public override Action<TowerBase, ITarget, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        var selfAdded = false;
        desc = new List<string>
        {
            "AOESlowOnKill\n"
        };
        desc[0] += GetBasicStatsString(modules);

        var baseDurationString = "Duration:" + Duration;
        var basePercentageString = "SlowPercentage:" + SlowPercentage;
        var baseAoeString = "AOE:" + AOE;

        string effectsString = null;
        var booster = string.Empty;
        var numberOfAdded = 0;


        var actualSlow = SlowPercentage;
        var actualDuration = Duration;
        var actualAoe = AOE;

        foreach (var module in modules)
        {
            // The first module of exactly this type is treated as this instance and skipped, so
            // only extra copies stack.
            if (!selfAdded && module.GetType() == GetType())
            {
                selfAdded = true;
                continue;
            }


            // Exact type matches are used here, so subclasses of these modules are not counted.
            if (module.GetType() == typeof(AOESlowOnKill))
            {
                baseDurationString += ":" + (module as AOESlowOnKill).Duration * SelfStackPercent +
                                        "|AOESlowOnKill";
                // Extra copies lengthen the slow without making it stronger.
                actualDuration += (module as AOESlowOnKill).Duration * SelfStackPercent;
            }

            if (module.GetType() == typeof(SlowOnHit))
            {
                basePercentageString += ":" + SlowOnHitBonus[module.level - 1] + "|SlowOnHit";
                actualSlow += SlowOnHitBonus[module.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(SlowOnHit), true));
            }


            if (module is PercentDamage || module is Infest || module is Fear)
            {
                effectsString += (!string.IsNullOrEmpty(effectsString) ? "\n" : string.Empty) +
                                 "|AOESlowOnKill|" + module.GetType();
            }

            if (module is StunOnHit || module is KnockBackOnHit)
            {
                effectsString += (!string.IsNullOrEmpty(effectsString) ? "\n" : string.Empty) +
                                 "|AOESlowOnKill|" + module.GetType();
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

        desc[0] += baseAoeString + "\n" + baseDurationString + "\n" + basePercentageString + "\n" + booster +
                   "\n" + effectsString + "\n" + GetCostString(modules);

        return (tB, killedTarget, t, modifier) =>
        {
            // The buff is capped at one stack, and nothing is applied when no buff comes back.
            var mBuff = Buff.AddBuff(t, tB, GetType(), actualDuration * modifier, 1);
            if (mBuff != null)
            {
                // For example, a slow of 0.3 plus a SlowOnHit bonus of 0.1 gives 0.4, so a speed
                // of 5 drops to 3. The end handler divides by 0.6 to restore 5, so the factor must
                // stay nonzero for that division to undo it.
                mBuff.MyMovement.MoveSpeed *= 1f - actualSlow;
                mBuff.OnEnd += () => { mBuff.MyMovement.MoveSpeed /= 1f - actualSlow; };
            }
        };
    }
}
