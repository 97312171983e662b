/*
 * Builds the slow effect a tower applies when it hits. CalculateEffects walks the tower's module
 * set once, summing the slow duration from extra SlowOnHit copies and AOESlowOnKill bonuses and
 * building the description text. It returns a delegate that puts a single-stack buff on the
 * target, which cuts its move speed until the buff ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SlowOnHit_1", menuName = "Mode/OnHitBuff/SlowOnHit", order = 1)]
public class SlowOnHit : OnHitBuffModule
{
    [Tooltip("Продолжительность замедления")]
    public float Duration;
    [Tooltip("Процент замедления")]
    public float SlowPercentage;
    [Tooltip("Бонус к продолжительности от AOESlowOnKill")]
    public float[] AOESlowOnKillBonus;

    /// <summary>
    /// Builds the slow put on every hit target. Extra copies add their Duration times
    /// SelfStackPercent; an AOESlowOnKill adds its bonus to the duration.
    /// </summary>
    internal override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        var thisisit = false;

        desc = new List<string>();
        desc.Add("SlowOnHit\n");
        desc[0] += GetBasicStatsString(modules);
        string property1 = "Duration:" + Duration;
        string property2 = "SlowPercentage:" + SlowPercentage;
        string property3 = string.Empty;
        string property4 = string.Empty;
        int levelsSum = 0;

        float actualDuration = Duration;
        // Only the duration stacks; the slow fraction stays this module's own. For example, 0.3
        // leaves a unit 70% of its speed.
        float actualSlow = SlowPercentage;

        foreach (var mp in modules)
        {
            // The first module of this type counts as this module itself, so only later copies
            // stack. With Duration 2 on both copies and SelfStackPercent 0.5, the result is 2 + 2
            // × 0.5 = 3.
            if (!thisisit && mp.GetType() == this.GetType())
            {
                thisisit = true;
                continue;
            }
            if (mp.GetType() == typeof(SlowOnHit))
            {
                property1 += ":" + (mp as SlowOnHit).Duration * SelfStackPercent + "|SlowOnHit";
                actualDuration += (mp as SlowOnHit).Duration * SelfStackPercent;
            }
            if (mp.GetType() == typeof(AOESlowOnKill))
            {
                // The bonus is read by the AOESlowOnKill module's level minus one, so level 1
                // reads entry 0. The array needs an entry for each level in use.
                property1 += ":" + AOESlowOnKillBonus[mp.level - 1] + "|AOESlowOnKill";
                actualDuration += AOESlowOnKillBonus[mp.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(this.GetType(), typeof(AOESlowOnKill), true));
            }

            LevelUp.MakeDescStringForMe(mp, ref levelsSum, ref property3);
        }

        // The level total is added to the description only when it is above 1.
        if (levelsSum > 1) property3 += ":x" + levelsSum;
        desc[0] += property1 + "\n" + property2 + "\n" + property3 + "\n" + property4 + "\n" + GetCostString(modules);

        return delegate (TowerBase tB, ITarget t, float modifier)
        {
            // One stack only: a unit already slowed by this module gets no second slow.
            var mBuff = Buff.AddBuff(t, tB, GetType(), actualDuration * modifier, 1);
            // AddBuff gives null when the unit already carries this stack, so the speed is changed
            // only once.
            if (mBuff != null)
            {
                // The same factor multiplies now and divides on end, so the speed comes back.
                mBuff.MyMovement.MoveSpeed *= 1f - actualSlow;
                mBuff.OnEnd += () => { mBuff.MyMovement.MoveSpeed /= 1f - actualSlow; };
            }
        };
    }
}
