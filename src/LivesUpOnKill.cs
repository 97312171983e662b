/*
 * Builds the on-kill soul roll of a tower module asset. One pass over the module set totals the
 * chance and writes the description and the SelfDestruct relationships. On each call, the returned
 * delegate broadcasts one extra soul when a random roll falls under that captured total.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LivesUpOnKill_1", menuName = "Mode/OnKill/LivesUpOnKill", order = 2)]
public class LivesUpOnKill : OnKillModule
{
    [Tooltip("Шанс получить душу за убийство")]
    public float LivesPerKill;

    /// <summary>
    /// Builds the extra-soul roll on a kill. Extra copies add their chance times SelfStackPercent;
    /// a SelfDestruct in the set also turns each copy into souls (marked true).
    /// </summary>
    internal override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        var thisisit = false;

        desc = new List<string>();
        desc.Add("LivesUpOnKill\n");
        desc[0] += GetBasicStatsString(modules);
        string property1 = "LivesPerKill:" + LivesPerKill;
        string property2 = string.Empty;
        // Starts as null; concatenating null with a string yields the string, and without any
        // SelfDestruct the line stays empty.
        string property3 = null;
        int levelsSum = 0;

        float actualLivesPerKill = LivesPerKill;

        foreach (var mp in modules)
        {
            if (!thisisit && mp.GetType() == this.GetType())
            {
                // Skips the first module of this type, which is this asset; later copies count as
                // stacks.
                thisisit = true;
                continue;
            }
            if (mp is LivesUpOnKill)
            {
                property1 += ":" + (mp as LivesUpOnKill).LivesPerKill * SelfStackPercent + "|LivesUpOnKill";
                actualLivesPerKill += (mp as LivesUpOnKill).LivesPerKill * SelfStackPercent;
            }
            if (mp is SelfDestruct)
            {
                // Each SelfDestruct in the set adds its own line and its own relationship entry.
                property3 += (string.IsNullOrEmpty(property3) ? string.Empty : "\n") + "|LivesUpOnKill|SelfDestruct";
                modRelationships.Add(new MTrine<Type, Type, bool>(this.GetType(), typeof(SelfDestruct), true));
            }

            LevelUp.MakeDescStringForMe(mp, ref levelsSum, ref property2);
        }

        if (levelsSum > 1) property2 += ":x" + levelsSum;
        desc[0] += property1 + "\n" + property2 + "\n" + property3 + "\n" + GetCostString(modules);

        return delegate (TowerBase tB, ITarget t, float modifier)
        {
            // The modifier scales the chance; 0.1 with modifier 0.5 is a 5% chance per kill.
            if (UnityEngine.Random.value < actualLivesPerKill * modifier)
                Messenger.Broadcast("add_extra_soul", MessengerMode.DONT_REQUIRE_LISTENER);
        };
    }
}
