using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "StunOnHit_1", menuName = "Mode/OnHitBuff/StunOnHit", order = 2)]
public class StunOnHit : OnHitBuffModule
{
    [Tooltip("Шанс стуна")]
    public float StunChance;
    [Tooltip("Продолжительность стуна")]
    public float Duration;
    [Tooltip("Бонус к продолжительности от AOEStunOnKill")]
    public float[] AOEStunOnKillBonus;

    /// <summary>
    /// Builds the stun rolled on every hit. Extra copies add their Duration times SelfStackPercent;
    /// an AOEStunOnKill adds its bonus to the duration.
    /// </summary>
    internal override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        var thisisit = false;

        desc = new List<string>();
        desc.Add("StunOnHit\n");
        desc[0] += GetBasicStatsString(modules);
        string property1 = "StunChance:" + StunChance;
        string property2 = "Duration:" + Duration;
        string property3 = string.Empty;
        string property4 = string.Empty;
        int levelsSum = 0;

        float actualDuration = Duration;

        foreach (var mp in modules)
        {
            if (!thisisit && mp.GetType() == this.GetType())
            {
                thisisit = true;
                continue;
            }
            if (mp.GetType() == typeof(StunOnHit))
            {
                property2 += ":" + (mp as StunOnHit).Duration * SelfStackPercent + "|StunOnHit";
                actualDuration += (mp as StunOnHit).Duration * SelfStackPercent;
            }
            if (mp.GetType() == typeof(AOEStunOnKill))
            {
                property2 += ":" + AOEStunOnKillBonus[mp.level - 1] + "|AOEStunOnKill";
                actualDuration += AOEStunOnKillBonus[mp.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(this.GetType(), typeof(AOEStunOnKill), true));
            }

            LevelUp.MakeDescStringForMe(mp, ref levelsSum, ref property3);
        }

        if (levelsSum > 1) property3 += ":x" + levelsSum;
        desc[0] += property1 + "\n" + property2 + "\n" + property3 + "\n" + property4 + "\n" + GetCostString(modules);

        return delegate (TowerBase tB, ITarget t, float modifier)
        {
            if (UnityEngine.Random.value >= StunChance)
                return;
            // A unit still under the Control debuff left by an earlier stun gets no new stack.
            var mBuff = Buff.AddBuff(t, tB, GetType(), actualDuration * modifier, 1);
            if (mBuff != null)
            {
                // Same tiny factor as the area stun, so the divide on end restores the speed.
                mBuff.MyMovement.MoveSpeed *= AOEStunOnKill.SlowPercentage;
                EffectsVisualManager.Link?.AddStunVisual(t);
                mBuff.OnEnd += () =>
                {
                    EffectsVisualManager.Link?.RemoveStunVisual(t);
                    mBuff.MyMovement.MoveSpeed /= AOEStunOnKill.SlowPercentage;
                    // After the stun the unit is immune to it for the same time.
                    Buff.AddBuff(t, tB, GetType(), actualDuration * modifier, 0, BuffTag.Control, true);
                };
            }
        };
    }
}
