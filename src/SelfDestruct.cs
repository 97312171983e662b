/*
 * Builds a base bonus that can briefly switch a tower off during its attacks, in exchange for
 * extra energy and soul messages, along with its description text. CalculateEffects stacks extra
 * SelfDestruct copies, EnergyOnKill levels and LivesUpOnKill counts into captured totals. The
 * returned action subscribes a handler to the tower's OnAttackTower, and each triggered attack
 * starts DisableForTime on that tower.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SelfDestruct_1", menuName = "Mode/BaseBonus/SelfDestruct", order = 5)]
public class SelfDestruct : BaseBonusModule
{
    [Tooltip("Модификатор бонусного эффета от EnergyOnKill")]
    public float[] EnergyOnKillBonus;
    [Tooltip("Время на которое отключается вышка как процент от времени перезарядки")]
    public float DisableDurationK;
    [Tooltip("Шанс, что вышка откючится при атаке")]
    public float DisableChance;
    [Tooltip("Рекомендуемый шанс для нулевой эффективности мода")]
    [ReadOnly]
    public float RecomendedChance;

    /// <summary>
    /// returns tB action on TowerBase's creaation
    /// desc - text describing module
    /// modRelationships - relationships between other modules
    /// </summary>
	internal override Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        var thisisit = false;

        desc = new List<string>();
        desc.Add("SelfDestruct\n");

		string property1 = "TowerDamageBonus:" + TowerDamageBonus;
		string property2 = "DisableDurationK:" + DisableDurationK;
		string property3 = "DisableChance:" + DisableChance;
        string property4 = string.Empty;
        string property5 = null;
        string property6 = string.Empty;
        int levelsSum = 0;

        float actualTowerDamageBonus = TowerDamageBonus;
        float actualDisableDurationK = DisableDurationK;
        float ActualEnergyOnKillBonus = 0;
        int LivesUpOnKillCount = 0;

        foreach (var mp in modules)
        {
            if (!thisisit && mp.GetType() == this.GetType())
            {
                thisisit = true;
                continue;
            }
            if (mp is SelfDestruct)
            {
                property1 += ":" + (mp as SelfDestruct).TowerDamageBonus + "|SelfDestruct";
                actualTowerDamageBonus += (mp as SelfDestruct).TowerDamageBonus;
                // Recomputes the total disable factor from the running damage bonus, using this
                // instance's chance and base values, so after each copy actualDisableDurationK
                // equals the bracketed quotient. With bonus 0.2, factor 1, chance 0.1 and a second
                // 0.2 copy, it is (0.2 + 0.1 × 1 × 1.4) ÷ (0.1 × 1.2) ≈ 2.83, a step of about
                // 1.83.
                var DisableDurationKStack = ((actualTowerDamageBonus - TowerDamageBonus + DisableChance * DisableDurationK * (1+actualTowerDamageBonus))/(DisableChance*(1+TowerDamageBonus))) - actualDisableDurationK;
                actualDisableDurationK += DisableDurationKStack;
                property2 += ":" + DisableDurationKStack + "|SelfDestruct";
            }
            if (mp is EnergyOnKill)
            {
                ActualEnergyOnKillBonus += EnergyOnKillBonus[mp.level - 1];
                property4 += string.IsNullOrEmpty(property4) ? 
                             "EnergyOnKillBonus:" + EnergyOnKillBonus[mp.level - 1] + "|EnergyOnKill" : 
                             ":" + EnergyOnKillBonus[mp.level - 1] + "|EnergyOnKill";
            }
            if (mp is LivesUpOnKill)
            {
                // The count is per module, so two LivesUpOnKill modules broadcast two souls per
                // trigger.
                LivesUpOnKillCount++;
                property5 += (string.IsNullOrEmpty(property5) ? string.Empty : "\n") + "|SelfDestruct|LivesUpOnKillCount";
            }

            LevelUp.MakeDescStringForMe(mp, ref levelsSum, ref property6);
        }

        if (levelsSum > 1) property6 += ":x" + levelsSum;
		desc [0] += property1 + "\n" + property2 + "\n" + property3 + "\n" + property4 + "\n" + property6 + "\n" + property5 + "\n" + GetCostString(modules);

        return delegate (TowerBase tB)
        {
            tB.OnAttackTower += 
            (TowerBase myTB, ITarget myT) =>
            {
                // The handler proceeds only when Random.value is at most DisableChance, so a
                // chance of 0 almost never triggers it.
                if (UnityEngine.Random.value > DisableChance)
                    return;
                if (ActualEnergyOnKillBonus > 0)
                    myTB.Energy += myTB.GetSpendEnergy * ActualEnergyOnKillBonus;
                for (int i = 0; i < LivesUpOnKillCount; i++)
                    Messenger.Broadcast("add_extra_soul", MessengerMode.DONT_REQUIRE_LISTENER);
                // Disable time is the total factor times the first attacker's AttackDelay, so 2.83
                // × 0.5 s keeps the AI off for about 1.4 s.
                myTB.StartCoroutine(DisableForTime(myTB, actualDisableDurationK * myTB.MyAttackers[0].AttackDelay));
            };
        };
    }

    private IEnumerator DisableForTime(TowerBase tB, float t)
    {
        // Turns the tower's AI off, waits t seconds of scaled game time, then turns it back on.
        tB.MyAI.SetTurnedOn(false);
        yield return new WaitForSeconds(t);
        tB.MyAI.SetTurnedOn(true);
    }

    void OnValidate()
    {
        // Only set when DisableDurationK is non-zero; a bonus of 0.2 with a factor of 2 gives 0.1.
        if (DisableDurationK != 0)
        RecomendedChance = TowerDamageBonus / DisableDurationK;
    }
}
