/*
 * Builds a critical-strike effect for a tower from its module list. Extra CriticalStrike copies
 * raise the crit chance as independent rolls. Each DamageHeatUp and DamageUp module adds a
 * per-level bonus straight onto the damage multiplier. Unlike the other stat modules, the returned
 * delegate overwrites TowerStats.CriticalChance and CriticalMultiler instead of scaling them.
 * OnValidate keeps an editor-side cost hint in step with the chance and multiplier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "CriticalStrike_1", menuName = "Mode/StaticBonus/CriticalStrike", order = 6)]
public class CriticalStrike : StaticBonusModule
{
	[Tooltip("Шанс крита")]
	public float CritChance;

	[Tooltip("Мултипликатор урона")]
	public float DamageMultiplier;

	[Tooltip("Бонус от DamageHeatUp в процентах")]
	public float[] DamageHeatUpBonus;

	[Tooltip("Бонус от DamageUp в процентах")]
	public float[] DamageUpBonus;

	/// <summary>
	/// This value is computed by OnValidate rather than typed in by hand.
	/// </summary>
	[ReadOnly]
	[Tooltip("Рекомендуемое увеличение стоимости для нулевой эффективности мода")]
	public float RecomendedAddCost;

	internal override Action<TowerStats> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
	{
		modRelationships = new List<MTrine<Type, Type, bool>>();
		bool thisFound = false;
		desc = new List<string>();
		desc.Add("CriticalStrike\n");
		desc[0] += GetBasicStatsString(modules);
		string critChanceString = "CritChance:" + CritChance;
		string damageMultiplierString = "DamageMultiplier:" + DamageMultiplier;
		string booster = string.Empty;
		int moduleStack = 0;
		float actualCritChance = CritChance;
		float actualDamageMultiplier = DamageMultiplier;
		float dmgRemainder = 1f;
		string desc2 = string.Empty;
		foreach (ModulePrototype modulePrototype in modules)
		{
			if (!thisFound && modulePrototype.GetType() == GetType())
			{
				thisFound = true;
				continue;
			}
			// Matching uses exact type equality, so a subclass of DamageHeatUp or DamageUp adds no
			// bonus. The bonus index is level - 1, so levels must run from 1 to the array's
			// length.
			if (modulePrototype.GetType() == typeof(DamageHeatUp))
			{
				damageMultiplierString += ":" + DamageHeatUpBonus[modulePrototype.level - 1].ToString("N1") + "|DamageHeatUp";
				actualDamageMultiplier += DamageHeatUpBonus[modulePrototype.level - 1];
				modRelationships.Add(new MTrine<Type, Type, bool>(modulePrototype.GetType(), typeof(DamageHeatUp), true));
			}
			if (modulePrototype.GetType() == typeof(DamageUp))
			{
				damageMultiplierString += ":" + DamageUpBonus[modulePrototype.level - 1].ToString("N1") + "|DamageUp";
				actualDamageMultiplier += DamageUpBonus[modulePrototype.level - 1];
				modRelationships.Add(new MTrine<Type, Type, bool>(modulePrototype.GetType(), typeof(DamageUp), true));
			}
			if (modulePrototype.GetType() == typeof(CriticalStrike))
			{
				// Chances combine as independent rolls: 0.2 and a copy scaled to 0.1 give 1 -
				// 0.8*0.9 = 0.28, so addedChance is the 0.08 increase.
				float addedChance = 1f - (1f - actualCritChance) * (1f - (modulePrototype as CriticalStrike).CritChance * SelfStackPercent) - actualCritChance;
				critChanceString += ":" + addedChance.ToString("N2") + "|CriticalStrike";
				actualCritChance += addedChance;
				modRelationships.Add(new MTrine<Type, Type, bool>(modulePrototype.GetType(), typeof(CriticalStrike), false));
			}
			LevelUp.MakeDescStringForMe(modulePrototype, ref moduleStack, ref booster);
		}
		if (moduleStack > 1)
		{
			booster += ":x" + moduleStack;
		}
		desc[0] += critChanceString + "\n" + damageMultiplierString + "\n" + booster + "\n" + desc2 + "\n" + GetCostString(modules);
		actualDamageMultiplier *= dmgRemainder;
		// The delegate assigns absolute values, so whatever crit chance and multiplier the tower
		// had before are replaced, not combined.
		return delegate(TowerStats ts)
		{
			ts.CriticalChance = actualCritChance;
			ts.CriticalMultiler = actualDamageMultiplier;
		};
	}

	private void OnValidate()
	{
		// Unity calls OnValidate in the editor when inspector values change. The hint is the
		// expected extra damage per hit: a chance of 0.2 with a multiplier of 2 gives 0.2 * (2 -
		// 1) = 0.2.
		RecomendedAddCost = CritChance * (DamageMultiplier - 1f);
	}
}
