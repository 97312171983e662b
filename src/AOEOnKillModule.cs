/*
 * Base class for modules that fire an area effect around a target killed by a tower. Each subclass
 * turns the tower's module array into a per-target action. SumEffects merges those actions with
 * the PercentDamage, Infest and Fear hit effects, and with the SlowOnHit, StunOnHit and
 * KnockBackOnHit effects unless a matching on-kill module already covers them. It also works out
 * one shared radius. The result is an action that queries physics colliders around the killed
 * target and runs the merged action on each live target found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class AOEOnKillModule : ModulePrototype
{
    [Tooltip("Область действия модуля")] public float AOE;

    /// <summary>
    /// Added to the radius for each AOEUp module, indexed by level minus one, so levels 1 to 8 are
    /// supported.
    /// </summary>
    public static readonly float[] AOEUpBonus = new[] {1.6f, 1.8f, 2f, 2.2f, 2.4f, 2.6f, 2.8f, 3f};

    /// <summary>
    /// These multipliers scale the modifier passed to hit effects that are reused in the area. At 1
    /// they pass it through unchanged.
    /// </summary>
    [SerializeField] public const float PercentDamageModifier = 1f;
    [SerializeField] public const float InfestModifier = 1f;
    [SerializeField] public const float FearModifier = 1f;
    [SerializeField] public const float SlowOnHitModifier = 1f;
    [SerializeField] public const float StunOnModifier = 1f;
    [SerializeField] public const float KnockBackOnHitModifier = 1f;


    public abstract Action<TowerBase, ITarget, ITarget, float> CalculateEffects(ModulePrototype[] modules,
        out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);


    /// <summary>
    /// Returns null when the array holds no on-kill module or nothing was combined. Otherwise it
    /// returns an action taking the tower, the killed target, a radius multiplier and an effect
    /// modifier.
    /// </summary>
    public static Action<TowerBase, ITarget, float, float> SumEffects(ModulePrototype[] modules)
    {
        var selfAdded = false;
        // The radius starts at -1 so the first on-kill module's AOE always wins the Max below.
        var finalAOE = -1f;

        Action<TowerBase, ITarget, ITarget, float> resultAction = null;

        var added = new List<Type>();

        foreach (var module in modules)
        {
            if (module is AOEOnKillModule)
            {
                selfAdded = true;
                // Each on-kill type is combined once. Its own CalculateEffects already stacks
                // extra copies from the same array.
                if (added.Contains(module.GetType()))
                {
                    continue;
                }

                finalAOE = Mathf.Max(finalAOE, (module as AOEOnKillModule).AOE);
                resultAction += (module as AOEOnKillModule).CalculateEffects(modules, out _, out _);
                added.Add(module.GetType());
            }

            if (module is PercentDamage)
            {
                // The hit effect is rebuilt from the module array on each call. The killed target
                // is ignored and the effect lands on the target in range.
                resultAction += (myTB, myKillT, myT, myModifier) =>
                {
                    (module as PercentDamage).CalculateEffects(modules, out _, out _)
                        (myTB, myT, 0, myModifier * PercentDamageModifier);
                };
            }


            if (module is Infest)
            {
                resultAction += (myTB, myKillT, myT, myModifier) =>
                {
                    (module as Infest).CalculateEffects(modules, out _, out _)
                        (myTB, myT, myModifier * InfestModifier);
                };
            }

            if (module is Fear)
            {
                resultAction += (myTB, myKillT, myT, myModifier) =>
                {
                    (module as Fear).CalculateEffects(modules, out _, out _)
                        (myTB, myT, myModifier * FearModifier);
                };
            }
        }

        // The second pass runs after every on-kill type has been recorded in added. That lets it
        // skip a hit effect whose on-kill counterpart was found anywhere in the array.
        foreach (var module in modules)
        {
            if (module is SlowOnHit && !added.Contains(typeof(AOESlowOnKill)))
            {
                resultAction += (myTB, myKillT, myT, myModifier) =>
                {
                    (module as SlowOnHit).CalculateEffects(modules, out _, out _)
                        (myTB, myT, myModifier * SlowOnHitModifier);
                };
            }

            if (module is StunOnHit && !added.Contains(typeof(AOEStunOnKill)))
            {
                resultAction += (myTB, myKillT, myT, myModifier) =>
                {
                    (module as StunOnHit).CalculateEffects(modules, out _, out _)
                        (myTB, myT, myModifier * StunOnModifier);
                };
            }

            // This matches any recorded type that derives from AOEKnockBackOnKill, not just one
            // exact type.
            if (module is KnockBackOnHit && !added.Exists(typeof(AOEKnockBackOnKill).IsAssignableFrom))
            {
                resultAction += (myTB, myKillT, myT, myModifier) =>
                {
                    (module as KnockBackOnHit).CalculateEffects(modules, out _, out _)
                        (myTB, myT, 0, myModifier * KnockBackOnHitModifier);
                };
            }

            if (module is AOEUp)
            {
                // AOEUp bonuses add to the largest base radius. For example, a base of 3 with a
                // level 2 AOEUp gives 4.8.
                finalAOE += AOEUpBonus[module.level - 1];
            }
        }

        if (resultAction is null || !selfAdded)
        {
            return null;
        }

        return (tB, killedTarget, modifier1, modifier2) =>
        {
            if (!(EffectsVisualManager.Link is null))
            {
                EffectsVisualManager.Link.ShowEffect(killedTarget.GlobalPosition, EffectType.AOEOnKill, tB.MyElement,
                    tB.MyModes, finalAOE * modifier1);
            }


            // The sphere is centred on the killed target and scaled by the first modifier. Trigger
            // colliders are ignored.
            var overlaps = Physics.OverlapSphere(killedTarget.GlobalPosition, finalAOE * modifier1, 512,
                QueryTriggerInteraction.Ignore);
            foreach (var overlap in overlaps)
            {
                var target = overlap.GetComponent<ITarget>();
                // Skips colliders without an ITarget and targets already at or below zero HP. The
                // killed target itself falls into that second group when its HP is at or below
                // zero.
                if (target == null || target.HP <= 0)
                {
                    continue;
                }

                resultAction(tB, killedTarget, target, modifier2);
            }
        };
    }
}
