using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "RaiseDead_1", menuName = "Mode/OnKill/RaiseDead", order = 3)]
public class RaiseDead : OnKillModule
{
    [Tooltip("Шанс поднять душу убитого носителя")]
    public float RaiseChance;

    /// <summary>
    /// Builds the raise on a kill: a killed soul carrier may give the player an extra soul. Extra
    /// copies add their chance times SelfStackPercent; a LivesUpOnKill in the set is marked true.
    /// </summary>
    internal override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        var thisisit = false;

        desc = new List<string>();
        desc.Add("RaiseDead\n");
        desc[0] += GetBasicStatsString(modules);
        string property1 = "RaiseChance:" + RaiseChance;
        string property2 = string.Empty;
        string property3 = string.Empty;
        int levelsSum = 0;

        float actualRaiseChance = RaiseChance;

        foreach (var mp in modules)
        {
            if (!thisisit && mp.GetType() == this.GetType())
            {
                thisisit = true;
                continue;
            }
            if (mp is RaiseDead)
            {
                property1 += ":" + (mp as RaiseDead).RaiseChance * SelfStackPercent + "|RaiseDead";
                actualRaiseChance += (mp as RaiseDead).RaiseChance * SelfStackPercent;
            }
            if (mp is LivesUpOnKill)
            {
                modRelationships.Add(new MTrine<Type, Type, bool>(this.GetType(), typeof(LivesUpOnKill), true));
            }

            LevelUp.MakeDescStringForMe(mp, ref levelsSum, ref property2);
        }

        if (levelsSum > 1) property2 += ":x" + levelsSum;
        desc[0] += property1 + "\n" + property2 + "\n" + property3 + "\n" + GetCostString(modules);

        return delegate (TowerBase tB, ITarget t, float modifier)
        {
            // Only units that carried a soul are raised; the modifier scales the chance.
            var target = t as UnitTarget;
            if (target == null || !target.HasSoul)
                return;
            if (UnityEngine.Random.value < actualRaiseChance * modifier)
                Messenger.Broadcast("add_extra_soul", MessengerMode.DONT_REQUIRE_LISTENER);
        };
    }
}
