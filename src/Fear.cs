using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Fear_1", menuName = "Mode/OnHitBuff/Fear", order = 4)]
public class Fear : OnHitBuffModule
{
    [Tooltip("Шанс напугать цель")]
    public float FearChance;
    [Tooltip("Продолжительность страха")]
    public float Duration;

    /// <summary>
    /// Builds the fear rolled on every hit: a frightened unit walks back for Duration. Extra
    /// copies combine their chance as independent rolls and are marked false in the
    /// relationships.
    /// </summary>
    internal override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        var thisisit = false;

        desc = new List<string>();
        desc.Add("Fear\n");
        desc[0] += GetBasicStatsString(modules);
        string property1 = "FearChance:" + FearChance;
        string property2 = "Duration:" + Duration;
        string property3 = string.Empty;
        string property4 = string.Empty;
        int levelsSum = 0;

        float actualChance = FearChance;

        foreach (var mp in modules)
        {
            if (!thisisit && mp.GetType() == this.GetType())
            {
                thisisit = true;
                continue;
            }
            if (mp.GetType() == typeof(Fear))
            {
                // 0.2 and a copy scaled to 0.1 give 1 - 0.8*0.9 = 0.28, so 0.08 is added.
                float addedChance = 1f - (1f - actualChance) * (1f - (mp as Fear).FearChance * SelfStackPercent) - actualChance;
                property1 += ":" + addedChance + "|Fear";
                actualChance += addedChance;
                modRelationships.Add(new MTrine<Type, Type, bool>(this.GetType(), typeof(Fear), false));
            }

            LevelUp.MakeDescStringForMe(mp, ref levelsSum, ref property3);
        }

        if (levelsSum > 1) property3 += ":x" + levelsSum;
        desc[0] += property1 + "\n" + property2 + "\n" + property3 + "\n" + property4 + "\n" + GetCostString(modules);

        return delegate (TowerBase tB, ITarget t, float modifier)
        {
            if (UnityEngine.Random.value >= actualChance)
                return;
            var mBuff = Buff.AddBuff(t, tB, GetType(), Duration * modifier, 1, BuffTag.Control);
            if (mBuff != null)
            {
                // A negative speed turns the unit back; the second flip on end restores it.
                mBuff.MyMovement.MoveSpeed *= -1f;
                mBuff.OnEnd += () => { mBuff.MyMovement.MoveSpeed *= -1f; };
            }
        };
    }
}
