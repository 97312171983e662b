/*
 * Builds a base bonus that makes a tower produce energy over time, along with its description
 * text. CalculateEffects sums this module's income value with scaled copies. The returned action,
 * run once per tower, fixes a per-second rate and adds it every frame through OnUpdateTower.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable RECS0001, RECS0017, RECS0150
[CreateAssetMenu(fileName = "Income_1", menuName = "Mode/BaseBonus/Income", order = 3)]
public class Income : BaseBonusModule
{
    [Tooltip("Коэффициент инкама (приблизительно равен процентному увеличению стоимости вышки)")]
    public float IncomeTime;
    [Tooltip("Коэффициент инкама = 1/IncomeTime")]
    [ReadOnly]
    public float IncomeVal;

	internal override Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        var thisisit = false;

        desc = new List<string>();
        desc.Add("Income\n");
        desc[0] += GetBasicStatsString(modules);

		string property1 = "IncomeVal:" + IncomeVal;
        float actualIncome = IncomeVal;
        string property2 = string.Empty;
        string property3 = string.Empty;
        int levelsSum = 0;

        foreach (var mp in modules)
        {
            if (!thisisit && mp.GetType() == this.GetType())
            {
                thisisit = true;
                continue;
            }
            if (mp is Income)
            {
                // Each extra Income copy adds its IncomeVal times this instance's
                // SelfStackPercent.
                property1 += ":" + ((mp as Income).IncomeVal * SelfStackPercent) + "|Income";
                actualIncome += (mp as Income).IncomeVal * SelfStackPercent;
            }
            LevelUp.MakeDescStringForMe(mp, ref levelsSum, ref property3);
        }

        if (levelsSum > 1) property3 += ":x" + levelsSum;
		desc [0] += property1 + "\n" + property3 + "\n" + property2 + "\n" + GetCostString(modules);

        return delegate(TowerBase tB) 
        {
            // The rate per second is BaseLevelUpCost × AddOnCost × income, fixed when the tower is
            // set up: 100 × 0.2 × 0.05 gives 1 energy per second, added in deltaTime slices.
            var income = tB.BaseLevelUpCost * AddOnCost * actualIncome;
            tB.OnUpdateTower +=
            (TowerBase tB2) =>
            tB2.Energy += income * Time.deltaTime;
        };
    }

    void OnValidate()
    {
        IncomeVal = 1 / IncomeTime;
    }

    private const float a = 0.0013f;
    private const float b= - 0.0394f;
    private const float c = 0.4254f;
    private const float d= - 1.802f;
    private const float e = 3.2157f;
    private const short LT = 150;

    /// <summary>
    /// Scales TotalCost by a quartic in fL. At fL = 1 the polynomial is 0.0013 − 0.0394 + 0.4254 −
    /// 1.802 + 3.2157 = 1.801, so a cost of 100 returns 180.1.
    /// </summary>
    public float Func(float TotalCost,float fL)
    {
        return TotalCost * (Mathf.Pow(fL, 4) * a + Mathf.Pow(fL, 3) * b + fL * fL * c + fL * d + e);
    }
}
