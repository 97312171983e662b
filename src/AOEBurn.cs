/*
 * Builds the on-hit effect that may drop a burning pool where a shot lands, along with the
 * module's description text. CalculateEffects folds the other modules in the tower's array into
 * local totals and captured delegates, then returns a closure. On each hit, that closure rolls the
 * creation chance and hands the pool size, duration and a per-target action to
 * EffectsVisualManager. The per-target action attaches a short buff whose fixed-step callback
 * deals damage and forwards it to the captured percent, energy, buff and kill effects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AOEBurn_1", menuName = "Mode/OnHit/AOEBurn", order = 3)]
public class AOEBurn : OnHitModule
{    
    /// <summary>
    /// Compared against UnityEngine.Random.value on each hit, so 0 never creates a pool.
    /// </summary>
    [Tooltip("Шанс создания лужи")]
    public float CreationChance;
    [Tooltip("Время существования лужи в секундах")]
    public int Duration;                            
    /// <summary>
    /// Fraction of the first attacker's Damage dealt per second to each target standing in the
    /// pool.
    /// </summary>
    [Tooltip("Процент урона вышки уоторый будет наносить лужа")]
    public float DamagePercentage;
    [Tooltip("Радиус лужи")]
    public float PoolAOE;
    /// <summary>
    /// Indexed by an AOEUp module's level minus one, so level 1 reads element 0; DamageHeatUpBonus
    /// and DamageUpBonus follow the same rule.
    /// </summary>
    [Tooltip("Увелечение радиуса лужи от AOEUp")]
    public float[] AOEUpBonus;
    [Tooltip("Увелечение урона лужи в процентах от изначального урона")]
    public float[] DamageHeatUpBonus;
    [Tooltip("Увелечение урона лужи в процентах от изначального урона")]
    public float[] DamageUpBonus;


    internal override Action<TowerBase, ITarget, float,float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        // Marks that the first module of this exact type has been met; that entry is taken as this
        // module and skipped, and later ones stack onto it.
        var thisisit = false;

        desc = new List<string>();
        desc.Add("AOEBurn\n");

        desc[0] += GetBasicStatsString(modules);

		string property1 = "CreationChance:" + CreationChance;
		string property2 = "Duration:" + Duration;
		string property3 = "DamagePercentage:" + DamagePercentage;
		string property4 = "PoolAOE:" + PoolAOE;
        string property5 = null;
        string property6 = string.Empty;
        int levelsSum = 0;

        modRelationships = new List<MTrine<Type, Type, bool>>();

        float actualCreationChance = CreationChance;
        float actualDuration       = Duration;
        float actualDPSPercentage  = DamagePercentage;
        float actualPoolAOE        = PoolAOE;

        Action<TowerBase, ITarget, float, float> EnergyOnHitAction = null;
        Action<TowerBase, ITarget, float, float> PercentAction     = null;
        // These three are built from the whole module array before the loop and captured by the
        // burn callbacks; the loop below only notes them in the description.
        Action<TowerBase, ITarget, float> OnHitBuffAction          = OnHitBuffModule.SumEffects(modules);
        Action<TowerBase, ITarget, float> OnKillAction             = OnKillModule.SumEffects(modules);
        Action<TowerBase, ITarget, float, float> AoeOnKillAction   = AOEOnKillModule.SumEffects(modules);

        HashSet<Type> uniqueTypes = new HashSet<Type>();
        foreach (var mp in modules)
        {
            if (!thisisit && mp.GetType() == this.GetType())
            {
                thisisit = true;
                continue;
            }
            if (mp is AOEBurn)
            {
                // A further copy adds its percentage scaled by this instance's SelfStackPercent:
                // base 0.2 plus another 0.2 at SelfStackPercent 0.5 gives 0.3, and a level-2
                // DamageUp with DamageUpBonus[1] = 0.1 then raises it to 0.4.
                property3 += ":" + (mp as AOEBurn).DamagePercentage * SelfStackPercent + "|AOEBurn";
                actualDPSPercentage += (mp as AOEBurn).DamagePercentage * SelfStackPercent;
            }
            if (mp is AOEUp)
            {
                property4 += ":" + (AOEUpBonus[mp.level - 1] + "|AOEUp");
                actualPoolAOE += AOEUpBonus[mp.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(this.GetType(), typeof(AOEUp), true));
            }
            if (mp is DamageHeatUp)
            {
                property3 += ":" + (DamageHeatUpBonus[mp.level - 1] + "|DamageHeatUp");
                actualDPSPercentage += DamageHeatUpBonus[mp.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(this.GetType(), typeof(DamageHeatUp), true));
            }
            if (mp is DamageUp)
            {
                property3 += ":" + (DamageUpBonus[mp.level - 1] + "|DamageUp");
                actualDPSPercentage += DamageUpBonus[mp.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(this.GetType(), typeof(DamageUp), true));
            }
            // Only the first EnergyOnHit and the first PercentDamage are turned into delegates,
            // and each of those computes its own stacking from the same array.
            if (mp is EnergyOnHit && EnergyOnHitAction == null)
            {
                property5 += (string.IsNullOrEmpty(property5) ? string.Empty : "\n") + "|AOEBurn|EnergyOnHit";
                EnergyOnHitAction = (mp as EnergyOnHit).CalculateEffects(modules, out _, out _);
                modRelationships.Add(new MTrine<Type, Type, bool>(this.GetType(), typeof(EnergyOnHit), true));
            }
            if (mp is PercentDamage && PercentAction == null)
            {
                property5 += (string.IsNullOrEmpty(property5) ? string.Empty : "\n") + "|AOEBurn|PercentDamage";
                PercentAction = (mp as PercentDamage).CalculateEffects(modules, out _, out _);
                modRelationships.Add(new MTrine<Type, Type, bool>(this.GetType(), typeof(PercentDamage), true));
            }

            if (mp is OnHitBuffModule || mp is OnKillModule || mp is AOEOnKillModule)
                property5 += (string.IsNullOrEmpty(property5) ? string.Empty : "\n") + "|AOEBurn|" + mp.GetType();

            LevelUp.MakeDescStringForMe(mp, ref levelsSum, ref property6);
        }

        // The multiplier suffix is added only when the summed level count exceeds one.
        if (levelsSum > 1) property6 += ":x" + levelsSum;
		desc [0] += property1 + "\n" + property2 + "\n" + property3 + "\n" + property4 + "\n" + property6 + "\n" + property5 + "\n" + GetCostString(modules);
        
        // The closure captures the totals computed above, so changes to the module assets are not
        // seen until CalculateEffects runs again.
        return delegate (TowerBase tB, ITarget t, float dmg , float modifier)
                {
                    if (UnityEngine.Random.value < actualCreationChance)
                    {
                        Action<ITarget> action =
                        delegate (ITarget t2)
                        {
                            // The buff lives 1.2 fixed steps, just over one physics tick; when
                            // AddBuff returns null, no callbacks are attached and this call deals
                            // no burn damage.
                            var myBuff = Buff.AddBuff(t2, tB, GetType(), Time.fixedDeltaTime * 1.2f, 1, BuffTag.None);
                            if (myBuff != null)
                            {
                                myBuff.OnFixedTimeUpdate +=
                                () =>
                                {
                                    // Each fixed step deals first attacker Damage ×
                                    // actualDPSPercentage × fixedDeltaTime, so per second it is
                                    // Damage × percentage: Damage 50 at 0.2 gives 10 per second,
                                    // or 0.2 per step at a 0.02 step. PercentDamage receives zero
                                    // damage and modifier 1, and the target must be a UnitTarget
                                    // or the as-cast yields null.
                                    PercentAction?.Invoke(tB, t2, 0, 1);
                                    (t2 as UnitTarget).TakeDamage(tB.MyAttackers[0].Damage * actualDPSPercentage * Time.fixedDeltaTime, DamageType.NORMAL, tB.MyElement);
                                    // EnergyOnHit is fed the same per-step amount, so energy
                                    // accrues in step with the burn damage.
                                    EnergyOnHitAction?.Invoke(tB, t2, tB.MyAttackers[0].Damage * actualDPSPercentage * Time.fixedDeltaTime, 1);
                                    OnHitBuffAction?.Invoke(tB, t2, 1);
                                };
                                // Kill effects run when the buff raises OnDie, each with a
                                // modifier of 1.
                                myBuff.OnDie += bc =>
                                {
                                    OnKillAction?.Invoke(tB, t2, 1);
                                    AoeOnKillAction?.Invoke(tB, t2, 1, 1);
                                };
                            }
                        };
                        // Pool duration is Duration scaled by the hit's modifier, so 4 seconds at
                        // modifier 1.5 lasts 6; the pool is placed at the struck target's
                        // position.
                        EffectsVisualManager.Link.SetUpAoeBurn(actualPoolAOE, actualDuration * modifier, action, tB.MyElement, t.GlobalPosition);
                    }
                };
    }

    void OnValidate()
    {
    }
}
