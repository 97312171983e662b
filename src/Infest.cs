/*
 * Builds the infest on-hit effect of a tower module asset. One pass over the tower's module set
 * totals the damage fraction and writes the description lines and the DamageUp relationships. The
 * returned delegate captures that total. Each call puts a buff on the hit target: its physics-step
 * handler deals damage, and its OnDie handler calls the same delegate on the live units around the
 * target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Infest_1", menuName = "Mode/OnHitBuff/Infest", order = 3)]
public class Infest : OnHitBuffModule
{
    [Tooltip("Продолжительность заражения")]
    public float Duration;
    [Tooltip("Урон заражения в секунду как процент от урона вышки")]
    public float DamagePassed;
    [Tooltip("Радиус, на который заражение переходит после смерти цели")]
    public float SpreadAOE;
    [Tooltip("Бонус к DamagePassed от DamageUp в процентах")]
    public float[] DamageUpBonus;

    /// <summary>
    /// Builds the infestation put on every hit target: damage each physics step while it lasts,
    /// passed on to the targets around an infested unit that dies. Extra copies add their
    /// DamagePassed times SelfStackPercent.
    /// </summary>
    internal override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        // The first module of this type in the set is this asset itself, whose values are the
        // base; only later copies count as stacks.
        var thisisit = false;

        desc = new List<string>();
        desc.Add("Infest\n");
        desc[0] += GetBasicStatsString(modules);
        string property1 = "Duration:" + Duration;
        string property2 = "DamagePassed:" + DamagePassed;
        string property3 = "AOE:" + SpreadAOE;
        string property4 = string.Empty;
        string property5 = string.Empty;
        int levelsSum = 0;

        float actualDamagePassed = DamagePassed;

        foreach (var mp in modules)
        {
            if (!thisisit && mp.GetType() == this.GetType())
            {
                thisisit = true;
                continue;
            }
            if (mp.GetType() == typeof(Infest))
            {
                property2 += ":" + (mp as Infest).DamagePassed * SelfStackPercent + "|Infest";
                // With DamagePassed 0.1, a second copy of 0.1 and SelfStackPercent 0.5, the total
                // is 0.1 + 0.05 = 0.15.
                actualDamagePassed += (mp as Infest).DamagePassed * SelfStackPercent;
            }
            if (mp.GetType() == typeof(DamageUp))
            {
                // DamageUpBonus is indexed by level minus one, so a level 2 DamageUp reads its
                // second entry; each DamageUp also adds one relationship entry.
                property2 += ":" + DamageUpBonus[mp.level - 1] + "|DamageUp";
                actualDamagePassed += DamageUpBonus[mp.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(this.GetType(), typeof(DamageUp), true));
            }

            LevelUp.MakeDescStringForMe(mp, ref levelsSum, ref property4);
        }

        if (levelsSum > 1) property4 += ":x" + levelsSum;
        desc[0] += property1 + "\n" + property2 + "\n" + property3 + "\n" + property4 + "\n" + property5 + "\n" + GetCostString(modules);

        // Declared before it is assigned so the OnDie handler can call the delegate itself.
        Action<TowerBase, ITarget, float> infest = null;
        infest = delegate (TowerBase tB, ITarget t, float modifier)
        {
            var mBuff = Buff.AddBuff(t, tB, GetType(), Duration * modifier, 1, BuffTag.None);
            if (mBuff == null)
                return;
            mBuff.OnFixedTimeUpdate += () =>
            {
                // A sold tower deals no more damage.
                if (tB == null)
                    return;
                (t as UnitTarget).TakeDamage(tB.MyAttackers[0].Damage * actualDamagePassed * Time.fixedDeltaTime, DamageType.NORMAL, tB.MyElement);
            };
            mBuff.OnDie += bc =>
            {
                if (tB == null)
                    return;
                // Layer mask 512 as in the kill explosions; dead targets and the dying one are skipped.
                var overlaps = Physics.OverlapSphere(t.GlobalPosition, SpreadAOE, 512, QueryTriggerInteraction.Ignore);
                foreach (var overlap in overlaps)
                {
                    var target = overlap.GetComponent<ITarget>();
                    if (target == null || target == t || target.HP <= 0)
                        continue;
                    // The spread keeps the same modifier and gets a fresh duration, and the new
                    // buff has its own OnDie, so the infest can pass on again.
                    infest(tB, target, modifier);
                }
            };
        };
        return infest;
    }
}
