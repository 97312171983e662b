/*
 * Tests the tower module rules directly, with no scene. Each family's CalculateEffects, reached by
 * reflection through Calc, yields an effect delegate, a description and the relationships to the
 * tower's other modules, and each test traces numbers through them. Mod makes a module at a level,
 * named type_level. Unit, Souls and Manager give effects a moving target, count extra-soul
 * broadcasts and install the asset manager LevelUp looks modules up in. Descriptions are
 * newline-separated: the module name, then value lines of field:base followed by :amount|source
 * for each contribution, then relationship lines |owner|other, then blank lines.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in keeps global state (objects, clock, statics such as MyAssetStaticManager.Link),
// so test classes must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Module rules: each family's CalculateEffects (description, relationships, effect),
    /// SumEffects, the shared bonus and cost rules, LevelUp.
    /// </summary>
    public class ModuleRulesTests
    {
        public ModuleRulesTests()
        {
            // Invariant culture makes floats print with a point, as in 0.25, which the exact
            // description asserts depend on.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Engine.Reset();
        }

        // ---- helpers ----

        private static T Mod<T>(int level = 1, Action<T> set = null) where T : ModulePrototype
        {
            // ScriptableObject subclasses are made through CreateInstance. set runs after level
            // and name are assigned, so it can override either.
            var m = ScriptableObject.CreateInstance<T>();
            m.level = level;
            m.name = typeof(T).Name + "_" + level;
            set?.Invoke(m);
            return m;
        }

        /// <summary>CalculateEffects is internal in most families, so it is called by reflection.</summary>
        private static (Delegate effect, string desc, List<MTrine<Type, Type, bool>> rel) Calc(
            ModulePrototype module, params ModulePrototype[] modules)
        {
            var method = module.GetType().GetMethod("CalculateEffects",
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // The two nulls are out parameters, and Invoke writes their values back into args.
            // Index 1 is the description list, of which only the first string is kept, and index 2
            // is the relationships.
            var args = new object[] { modules, null, null };
            var effect = (Delegate)method.Invoke(module, args);
            return (effect, ((List<string>)args[1])[0], (List<MTrine<Type, Type, bool>>)args[2]);
        }

        private static string[] Lines(string desc) => desc.Split('\n');

        private static (Type, Type, bool)[] Rel(List<MTrine<Type, Type, bool>> rel) =>
            rel.Select(r => (r.First, r.Second, r.Third)).ToArray();

        private static int Souls(Action act)
        {
            int souls = 0;
            Action count = () => souls++;
            Messenger.AddListener("add_extra_soul", count);
            // Removing the listener in finally keeps a failing act from leaving the counter
            // listening into the next test.
            try { act(); }
            finally { Messenger.RemoveListener("add_extra_soul", count); }
            return souls;
        }

        private static (UnitTarget, PathMovement) Unit(float speed)
        {
            var go = new GameObject("unit");
            var target = go.AddComponent<UnitTarget>();
            var movement = go.AddComponent<PathMovement>();
            // The slow and stun tests read this speed back to see their effect.
            movement.MoveSpeed = speed;
            return (target, movement);
        }

        private static MyAssetStaticManager Manager(params ModulePrototype[] allModules)
        {
            var manager = new GameObject("assets").AddComponent<MyAssetStaticManager>();
            // Set on the static Link, as LevelUpModules takes no manager argument.
            MyAssetStaticManager.Link = manager;
            manager.allModules = allModules.ToList();
            return manager;
        }

        // ---- shared rules (ModulePrototype) ----

        [Fact]
        public void ApplyDefaultBonus_AddsAllBonusesThenMultipliesOnce_SkippingEmptySlots()
        {
            var a = Mod<DamageUp>(set: m => { m.TowerDamageBonus = 0.1f; m.TowerRangeBonus = 0.2f; });
            var b = Mod<RangeUp>(set: m => { m.TowerDamageBonus = 0.1f; m.TowerAtkSpeedBonus = 0.5f; m.TowerAOEBonus = 1f; });
            var ts = new TowerStats { Damage = 100, Range = 10, AtkSpeed = 2, AOE = 3 };

            // Bonuses are summed per stat first, then applied once. Damage 0.1 + 0.1 gives 100 *
            // 1.2 = 120, range 0.2 gives 12, speed 0.5 gives 3 and area 1 gives 6. The null slot
            // adds nothing.
            ModulePrototype.ApplyDefaultBonus(new ModulePrototype[] { a, null, b }, ts);

            Assert.Equal(120f, ts.Damage, 3);
            Assert.Equal(12f, ts.Range, 3);
            Assert.Equal(3f, ts.AtkSpeed, 3);
            Assert.Equal(6f, ts.AOE, 3);
        }

        /// <summary>
        /// The slots counted are half the level rounded up, here 1, 2 and 4. BaseCost times their
        /// summed AddOnCost is truncated and added to the 99.
        /// </summary>
        [Theory]
        [InlineData(1, 108)] // one slot: 99 * 0.1 = 9.9, cut to 9
        [InlineData(4, 128)] // two slots: 99 * 0.3 = 29.7, cut to 29
        [InlineData(7, 168)] // four slots, the empty third one skipped: 99 * 0.7 = 69.3
        public void ApplyCostChange_CountsTheFirstHalfLevelSlots_AndCutsToWholeNumber(int level, int cost)
        {
            var modes = new ModulePrototype[]
            {
                Mod<DamageUp>(set: m => m.AddOnCost = 0.1f), Mod<RangeUp>(set: m => m.AddOnCost = 0.2f), null,
                Mod<AOEUp>(set: m => m.AddOnCost = 0.4f), Mod<LevelUp>(set: m => m.AddOnCost = 0.8f),
            };
            var ts = new TowerStats { BaseCost = 99, Cost = 99 };

            ModulePrototype.ApplyCostChange(modes, level, ts);

            Assert.Equal(cost, ts.Cost);
        }

        /// <summary>
        /// When all four bonuses are equal they collapse into one stats line. Otherwise each
        /// nonzero bonus gets its own line, and zeros are left out.
        /// </summary>
        [Theory]
        [InlineData(0.1f, 0.1f, 0.1f, 0.1f, "stats:0.1")]
        [InlineData(0.1f, 0.2f, 0f, 0f, "TowerDamageBonus:0.1\nTowerRangeBonus:0.2")]
        public void Description_StartsWithTheNameAndTheBasicStats(float damage, float range, float speed, float aoe, string stats)
        {
            var module = Mod<SlowOnHit>(set: m =>
            {
                m.TowerDamageBonus = damage; m.TowerRangeBonus = range; m.TowerAtkSpeedBonus = speed; m.TowerAOEBonus = aoe;
            });

            Assert.StartsWith("SlowOnHit\n" + stats + "\nDuration:", Calc(module, module).desc);
        }

        [Fact]
        public void Description_EndsWithTheAddedCostOfAllCopies()
        {
            var a = Mod<Fear>(set: m => m.AddOnCost = 0.1f);
            var b = Mod<Fear>(set: m => m.AddOnCost = 0.1f);

            // Both 0.1 costs are added, a's own included, giving 0.2.
            Assert.EndsWith("\nAddOnCost:0.2", Calc(a, a, b).desc);
        }

        [Fact]
        public void SumEffects_IsNullWithoutAModuleOfTheFamily()
        {
            var mods = new ModulePrototype[] { Mod<EmptyModule>(), Mod<AOEUp>(), Mod<SlowOnHit>(), Mod<EnergyOnKill>() };

            // Each family's SumEffects returns null, not an empty delegate, when no module in the
            // list belongs to it.
            Assert.Null(StaticBonusModule.SumEffects(mods));
            Assert.Null(OnHitModule.SumEffects(mods));
            Assert.Null(BaseBonusModule.SumEffects(mods));
            Assert.Null(AOEOnKillModule.SumEffects(mods));
            Assert.Null(OnHitBuffModule.SumEffects(new ModulePrototype[] { Mod<EmptyModule>(), Mod<DamageUp>() }));
            Assert.Null(OnKillModule.SumEffects(new ModulePrototype[] { Mod<EmptyModule>(), Mod<DamageUp>() }));
        }

        [Fact]
        public void SumEffects_TakesOneEffectPerModuleType()
        {
            // Duplicates of a type count once, and types of other families are ignored. For
            // example, two SlowOnHit, a StunOnHit, a Fear and a DamageUp give three on-hit buff
            // handlers.
            Assert.Equal(2, OnHitModule.SumEffects(new ModulePrototype[]
                { Mod<EnergyOnHit>(), Mod<EnergyOnHit>(), Mod<PercentDamage>() }).GetInvocationList().Length);
            Assert.Equal(3, OnHitBuffModule.SumEffects(new ModulePrototype[]
                { Mod<SlowOnHit>(), Mod<SlowOnHit>(), Mod<StunOnHit>(), Mod<Fear>(), Mod<DamageUp>() }).GetInvocationList().Length);
            Assert.Equal(3, OnKillModule.SumEffects(new ModulePrototype[]
                { Mod<EnergyOnKill>(), Mod<LivesUpOnKill>(), Mod<RaiseDead>(), Mod<RaiseDead>() }).GetInvocationList().Length);
            Assert.Equal(2, BaseBonusModule.SumEffects(new ModulePrototype[]
                { Mod<Income>(), Mod<Income>(), Mod<SelfDestruct>() }).GetInvocationList().Length);
        }

        // ---- static bonus family ----

        [Fact]
        public void DamageUp_StacksCopiesAtSelfStackPercent_AndTakesTheDamageHeatUpBonus()
        {
            var a = Mod<DamageUp>(set: m => { m.DamageIncrease = 0.25f; m.SelfStackPercent = 0.5f; m.DamageHeatUpBonus = new[] { 0.1f, 0.2f }; });
            var heat = Mod<DamageHeatUp>(2);
            var b = Mod<DamageUp>(set: m => m.DamageIncrease = 0.2f);

            // The module appears in its own list and is not counted as its own copy; only b is.
            var (effect, desc, rel) = Calc(a, a, heat, b);
            var ts = new TowerStats { Damage = 100 };
            ((Action<TowerStats>)effect)(ts);

            // Traced: base 0.25. DamageHeatUp at level 2 adds DamageHeatUpBonus[1] = 0.2, and copy
            // b adds 0.2 * SelfStackPercent 0.5 = 0.1. That totals 0.55, so damage becomes 155.
            Assert.Equal("DamageUp\nDamageIncrease:0.25:0.2|DamageHeatUp:0.1|DamageUp\n\n\n", desc);
            Assert.Equal(new[] { (typeof(DamageUp), typeof(DamageHeatUp), true) }, Rel(rel));
            Assert.Equal(155f, ts.Damage, 3);
        }

        [Fact]
        public void RangeUp_TakesTheAOEUpBonusByItsLevel()
        {
            var range = Mod<RangeUp>(set: m => { m.RangeIncrease = 0.1f; m.AOEUpBonus = new[] { 0.1f, 0.2f }; });

            var (effect, _, rel) = Calc(range, range, Mod<AOEUp>(2));
            var ts = new TowerStats { Range = 10 };
            ((Action<TowerStats>)effect)(ts);

            Assert.Equal(new[] { (typeof(RangeUp), typeof(AOEUp), true) }, Rel(rel));
            // AOEUp at level 2 picks AOEUpBonus[1] = 0.2; with the base 0.1, range goes to 10 *
            // 1.3 = 13.
            Assert.Equal(13f, ts.Range, 3);
        }

        [Fact]
        public void CostDecrease_CopiesDiscountOnlyTheRest_AndTheCostIsCut()
        {
            var a = Mod<CostDecrease>(set: m => m.CostDecreasePercentage = 0.2f);
            var b = Mod<CostDecrease>(set: m => m.CostDecreasePercentage = 0.2f);

            // Each further copy discounts only what is left: 0.2 of the remaining 0.8 is 0.16.
            var ts = new TowerStats { Cost = 99 };
            ((Action<TowerStats>)Calc(a, a, b).effect)(ts);

            Assert.Equal(63, ts.Cost); // 0.2 + 0.16 = 0.36 off 99 is 63.36
        }

        [Fact]
        public void CriticalStrike_CombinesChancesAsRolls_AndReplacesTheCritValues()
        {
            var a = Mod<CriticalStrike>(set: m =>
            {
                m.CritChance = 0.2f; m.DamageMultiplier = 2f; m.SelfStackPercent = 0.5f; m.DamageUpBonus = new[] { 0.5f };
            });
            var b = Mod<CriticalStrike>(set: m => m.CritChance = 0.2f);

            var (effect, _, rel) = Calc(a, a, Mod<DamageUp>(), b);
            var ts = new TowerStats { CriticalChance = 0.9f, CriticalMultiler = 5f };
            ((Action<TowerStats>)effect)(ts);

            Assert.Equal(new[] { (typeof(DamageUp), typeof(DamageUp), true), (typeof(CriticalStrike), typeof(CriticalStrike), false) }, Rel(rel));
            // The copy rolls at 0.2 * 0.5 = 0.1, so the chance is 1 - 0.8 * 0.9 = 0.28, replacing
            // 0.9. The multiplier is 2 plus DamageUpBonus 0.5, replacing 5.
            Assert.Equal(0.28f, ts.CriticalChance, 4);
            Assert.Equal(2.5f, ts.CriticalMultiler, 4);
        }

        [Fact]
        public void StaticBonusSumEffects_AppliesEachTypeOnce()
        {
            var mods = new ModulePrototype[]
            {
                Mod<DamageUp>(set: m => m.DamageIncrease = 0.5f), Mod<DamageUp>(set: m => m.DamageIncrease = 0.5f),
                Mod<RangeUp>(set: m => m.RangeIncrease = 0.1f),
            };
            var ts = new TowerStats { Damage = 100, Range = 10 };

            StaticBonusModule.SumEffects(mods)(ts);

            Assert.Equal(150f, ts.Damage, 3); // the copy stacks at SelfStackPercent 0, not a second x1.5
            Assert.Equal(11f, ts.Range, 3);
        }

        // ---- on-hit family ----

        [Fact]
        public void EnergyOnHit_TakesTheEnergyOnKillBonus_AndMarksCopiesNegative()
        {
            var a = Mod<EnergyOnHit>(set: m => { m.EnergyIncrease = 0.5f; m.SelfStackPercent = 0.5f; m.EnergyOnKillBonus = new[] { 0.1f }; });
            var b = Mod<EnergyOnHit>(set: m => m.EnergyIncrease = 0.2f);

            var (_, desc, rel) = Calc(a, a, Mod<EnergyOnKill>(), b);

            // Base 0.5. EnergyOnKill at level 1 adds EnergyOnKillBonus[0] = 0.1, and copy b adds
            // 0.2 * 0.5 = 0.1.
            Assert.Equal("EnergyIncrease:0.5:0.1|EnergyOnKill:0.1|EnergyOnHit", Lines(desc)[1]);
            Assert.Equal(new[] { (typeof(EnergyOnHit), typeof(EnergyOnKill), true), (typeof(EnergyOnHit), typeof(EnergyOnHit), false) }, Rel(rel));
        }

        [Fact]
        public void PercentDamage_OnlyTheFirstCopySwitchesToMaxHp()
        {
            var a = Mod<PercentDamage>();

            var (_, desc, rel) = Calc(a, a, Mod<PercentDamage>(), Mod<PercentDamage>());

            // Two further copies add one description line, not two, and one false relationship.
            Assert.Contains("|PercentDamage|PercentDamage", Lines(desc));
            Assert.Equal(new[] { (typeof(PercentDamage), typeof(PercentDamage), true), (typeof(PercentDamage), typeof(PercentDamage), false) }, Rel(rel));
        }

        // ---- base bonus family ----

        [Fact]
        public void DamageHeatUp_CopiesRaiseTheStackCapTruncated_AndDamageUpRaisesTheBonus()
        {
            var a = Mod<DamageHeatUp>(set: m =>
            {
                m.MaxStacks = 5; m.Duration = 2; m.DamagePercentBonusPerBuff = 0.05f; m.SelfStackPercent = 0.5f; m.DamageUpBonus = new[] { 0.01f };
            });

            var (_, desc, rel) = Calc(a, a, Mod<DamageHeatUp>(set: m => m.MaxStacks = 5), Mod<DamageUp>());

            // The copy's MaxStacks 5 * 0.5 = 2.5 is truncated to 2. DamageUp at level 1 adds
            // DamageUpBonus[0] = 0.01 to the per-buff bonus.
            Assert.Equal("DamageHeatUp\nMaxStacks:5:2|DamageHeatUp\nDuration:2\nDamagePercentBonusPerBuff:0.05:0.01|DamageUp\n\n\n", desc);
            Assert.Equal(new[] { (typeof(DamageHeatUp), typeof(DamageUp), true) }, Rel(rel));
        }

        [Fact]
        public void SelfDestruct_ListsTheEnergyOnKillBonusAndOneLineperLivesUpOnKill()
        {
            var a = Mod<SelfDestruct>(set: m => m.EnergyOnKillBonus = new[] { 0.3f });

            var lines = Lines(Calc(a, a, Mod<EnergyOnKill>(), Mod<LivesUpOnKill>(), Mod<LivesUpOnKill>()).desc);

            Assert.Contains("EnergyOnKillBonus:0.3|EnergyOnKill", lines);
            // Each LivesUpOnKill gets its own identical line, duplicates included.
            Assert.Equal(2, lines.Count(l => l == "|SelfDestruct|LivesUpOnKillCount"));
        }

        // ---- area on-kill family ----

        [Fact]
        public void AOEDamageOnKill_ChainsEachOnKillModuleOnce_AndAOEUpWidensTheArea()
        {
            var a = Mod<AOEDamageOnKill>(set: m => { m.AOE = 3; m.DamageUpBonus = new[] { 0.1f }; });
            var mods = new ModulePrototype[]
            {
                a, Mod<EnergyOnKill>(), Mod<EnergyOnKill>(), Mod<LivesUpOnKill>(), Mod<RaiseDead>(), Mod<SlowOnHit>(), Mod<AOEUp>(), Mod<DamageUp>(),
            };

            var (_, desc, rel) = Calc(a, mods);
            var lines = Lines(desc);

            Assert.Contains("AOE:3:1.6|AOEUp", lines);
            // Two EnergyOnKill give a single line, while the other on-kill modules and SlowOnHit
            // get one each. Only DamageUp counts as a relationship.
            Assert.Equal(1, lines.Count(l => l == "|AOEDamageOnKill|EnergyOnKill"));
            Assert.Contains("|AOEDamageOnKill|LivesUpOnKill", lines);
            Assert.Contains("|AOEDamageOnKill|RaiseDead", lines);
            Assert.Contains("|AOEDamageOnKill|SlowOnHit", lines);
            Assert.Equal(new[] { (typeof(AOEDamageOnKill), typeof(DamageUp), true) }, Rel(rel));
        }

        // ---- on-hit buff family ----

        [Fact]
        public void SlowOnHit_CopiesAndAOESlowOnKillLengthenTheSlow()
        {
            var a = Mod<SlowOnHit>(set: m =>
            {
                m.Duration = 2; m.SlowPercentage = 0.3f; m.SelfStackPercent = 0.5f; m.AOESlowOnKillBonus = new[] { 1f };
            });

            var (_, desc, rel) = Calc(a, a, Mod<AOESlowOnKill>(), Mod<SlowOnHit>(set: m => m.Duration = 2));

            // The copy's Duration is 2 * 0.5 = 1, and AOESlowOnKill at level 1 adds
            // AOESlowOnKillBonus[0] = 1. The bonus part comes first in the line, the copy after.
            Assert.Equal("SlowOnHit\nDuration:2:1|AOESlowOnKill:1|SlowOnHit\nSlowPercentage:0.3\n\n\n", desc);
            Assert.Equal(new[] { (typeof(SlowOnHit), typeof(AOESlowOnKill), true) }, Rel(rel));
        }

        [Fact]
        public void SlowOnHit_SlowsOnceForItsDuration()
        {
            var a = Mod<SlowOnHit>(set: m => { m.Duration = 1; m.SlowPercentage = 0.5f; });
            // The effect takes a tower, a target and a modifier; the tower is null here.
            var effect = (Action<TowerBase, ITarget, float>)Calc(a, a).effect;
            var (target, movement) = Unit(10f);

            // A second hit while slowed does not stack: speed is 10 * 0.5 = 5, not 2.5. After the
            // one-second duration, speed returns to 10.
            effect(null, target, 1f);
            effect(null, target, 1f);
            Assert.Equal(5f, movement.MoveSpeed, 3);

            Engine.Run(1.1f);
            Assert.Equal(10f, movement.MoveSpeed, 3);
        }

        [Fact]
        public void StunOnHit_LeavesTheUnitImmuneForTheStunsLength()
        {
            var a = Mod<StunOnHit>(set: m => { m.StunChance = 1f; m.Duration = 1; });
            var effect = (Action<TowerBase, ITarget, float>)Calc(a, a).effect;
            var (target, movement) = Unit(10f);
            // The stunned speed is measured against AOEStunOnKill's SlowPercentage.
            float stunned = 10f * AOEStunOnKill.SlowPercentage;

            effect(null, target, 1f);
            Assert.Equal(stunned, movement.MoveSpeed, 5);
            Engine.Run(1.1f);
            // StunChance 1 makes every hit roll a stun, so this unchanged speed shows the immunity
            // left after the first one-second stun. A second 1.1 seconds ends that immunity.
            effect(null, target, 1f);
            Assert.Equal(10f, movement.MoveSpeed, 3);
            Engine.Run(1.1f);
            effect(null, target, 1f);
            Assert.Equal(stunned, movement.MoveSpeed, 5);
        }

        [Fact]
        public void Infest_CopiesAndDamageUpRaiseTheDamagePassed()
        {
            var a = Mod<Infest>(set: m =>
            {
                m.Duration = 3; m.DamagePassed = 0.2f; m.SpreadAOE = 2; m.SelfStackPercent = 0.5f; m.DamageUpBonus = new[] { 0.1f };
            });

            var (_, desc, rel) = Calc(a, a, Mod<Infest>(set: m => m.DamagePassed = 0.2f), Mod<DamageUp>());

            // The copy adds DamagePassed 0.2 * 0.5 = 0.1, and DamageUp at level 1 adds
            // DamageUpBonus[0] = 0.1. SpreadAOE shows as the AOE line.
            Assert.Equal("Infest\nDuration:3\nDamagePassed:0.2:0.1|Infest:0.1|DamageUp\nAOE:2\n\n\n", desc);
            Assert.Equal(new[] { (typeof(Infest), typeof(DamageUp), true) }, Rel(rel));
        }

        [Fact]
        public void Fear_CopiesCombineTheirChanceAsRolls_AndAreMarkedNegative()
        {
            var a = Mod<Fear>(set: m => { m.FearChance = 0.5f; m.Duration = 1; m.SelfStackPercent = 0.5f; });

            // The copy's roll is 0.5 * SelfStackPercent 0.5 = 0.25. Combined with 0.5 as rolls,
            // that gives 0.625, so the line shows the 0.125 gained.
            var (_, desc, rel) = Calc(a, a, Mod<Fear>(set: m => m.FearChance = 0.5f));

            Assert.Equal("FearChance:0.5:0.125|Fear", Lines(desc)[1]); // 1 - 0.5 * 0.75 = 0.625
            Assert.Equal(new[] { (typeof(Fear), typeof(Fear), false) }, Rel(rel));
        }

        // ---- on-kill family ----

        [Fact]
        public void EnergyOnKill_TakesTheEnergyOnHitBonus_AndMarksCopiesNegative()
        {
            var a = Mod<EnergyOnKill>(set: m => { m.EnergyIncrease = 0.5f; m.SelfStackPercent = 0.5f; m.EnergyOnHitBonus = new[] { 0.25f }; });

            var (_, desc, rel) = Calc(a, a, Mod<EnergyOnHit>(), Mod<EnergyOnKill>(set: m => m.EnergyIncrease = 0.5f));

            // EnergyOnHit at level 1 adds EnergyOnHitBonus[0] = 0.25, and the copy adds 0.5 * 0.5
            // = 0.25.
            Assert.Equal("EnergyOnKill\nEnergyIncrease:0.5:0.25|EnergyOnHit:0.25|EnergyOnKill\n\n\n", desc);
            Assert.Equal(new[] { (typeof(EnergyOnKill), typeof(EnergyOnHit), true), (typeof(EnergyOnKill), typeof(EnergyOnKill), false) }, Rel(rel));
        }

        [Fact]
        public void LivesUpOnKill_DescribesTheSelfDestructLink()
        {
            var a = Mod<LivesUpOnKill>(set: m => { m.LivesPerKill = 0.1f; m.SelfStackPercent = 0.5f; });

            var (_, desc, rel) = Calc(a, a, Mod<LivesUpOnKill>(set: m => m.LivesPerKill = 0.1f), Mod<SelfDestruct>());

            // The copy adds LivesPerKill 0.1 * 0.5 = 0.05. The SelfDestruct link comes after an
            // empty line, as a relationship line.
            Assert.Equal("LivesUpOnKill\nLivesPerKill:0.1:0.05|LivesUpOnKill\n\n|LivesUpOnKill|SelfDestruct\n", desc);
            Assert.Equal(new[] { (typeof(LivesUpOnKill), typeof(SelfDestruct), true) }, Rel(rel));
        }

        [Theory]
        [InlineData(1f, 1)]
        [InlineData(0f, 0)] // the modifier scales the chance
        public void LivesUpOnKill_GivesAnExtraSoulWithItsChance(float modifier, int souls)
        {
            var a = Mod<LivesUpOnKill>(set: m => m.LivesPerKill = 1f);
            var effect = (Action<TowerBase, ITarget, float>)Calc(a, a).effect;

            // Counts add_extra_soul broadcasts for one kill; a null tower and a null target are
            // enough for this effect.
            Assert.Equal(souls, Souls(() => effect(null, null, modifier)));
        }

        [Theory]
        [InlineData(true, 1)]
        [InlineData(false, 0)]
        public void RaiseDead_RaisesOnlyTheSoulOfACarrier(bool hasSoul, int souls)
        {
            var a = Mod<RaiseDead>(set: m => m.RaiseChance = 1f);
            var effect = (Action<TowerBase, ITarget, float>)Calc(a, a).effect;
            var (target, _) = Unit(1f);
            // RaiseChance 1 leaves HasSoul to decide the result.
            target.HasSoul = hasSoul;

            Assert.Equal(souls, Souls(() => effect(null, target, 1f)));
        }

        // ---- LevelUp ----

        [Theory]
        [InlineData(new[] { 1 }, "|LevelUp|LevelUp")]
        [InlineData(new[] { 1, 1 }, "|LevelUp|LevelUp:x2")]
        [InlineData(new[] { 2 }, "|LevelUp|LevelUp:x2")] // a LevelUp counts its own level
        public void LevelUp_AddsTheBoosterLineToOtherModules(int[] levelUps, string booster)
        {
            // Each LevelUp counts with its level, so two level-1 LevelUps and one level-2 LevelUp
            // both give x2. The booster is the third description line.
            var a = Mod<DamageUp>();
            var mods = new ModulePrototype[] { a }.Concat(levelUps.Select(l => Mod<LevelUp>(l))).ToArray();

            Assert.Equal(booster, Lines(Calc(a, mods).desc)[2]);
        }

        [Fact]
        public void LevelUp_InteractionStringNamesEachModuleTypeItRaises()
        {
            var levelUp = Mod<LevelUp>();
            var mods = new ModulePrototype[] { levelUp, Mod<DamageUp>(), Mod<DamageUp>(), Mod<RangeUp>() };

            // The LevelUp line is followed by one line per other module type, each listed once
            // even though DamageUp appears twice.
            Assert.Equal("LevelUp\n|LevelUp|LevelUp\n|LevelUp|DamageUp\n|LevelUp|RangeUp\n", levelUp.GetInteractionString(mods));
        }

        [Theory]
        [InlineData(1, "DamageUp_2")]
        [InlineData(3, "DamageUp_3")] // level 4 does not exist: the highest level found is taken
        public void LevelUpModules_RaisesTheOtherModules_KeepingOrderAndTheListPassedIn(int levelUps, string raised)
        {
            var damage1 = Mod<DamageUp>(1);
            var range1 = Mod<RangeUp>(1);
            // The manager holds DamageUp at levels 1 to 3 and RangeUp only at level 1.
            Manager(damage1, Mod<DamageUp>(2), Mod<DamageUp>(3), range1);
            var original = new List<ModulePrototype> { damage1, range1 };
            original.AddRange(Enumerable.Range(0, levelUps).Select(_ => Mod<LevelUp>()));
            var list = original;

            // One LevelUp raises DamageUp_1 to DamageUp_2. Three ask for DamageUp_4, which the
            // manager lacks, so DamageUp_3 is taken. list then refers to a new list through ref,
            // while original still starts with damage1.
            LevelUp.LevelUpModules(ref list);

            Assert.Equal(raised, list[0].name);
            Assert.Same(range1, list[1]); // no RangeUp_2: kept
            Assert.All(list.Skip(2), m => Assert.IsType<LevelUp>(m));
            Assert.Same(damage1, original[0]);
        }

        // ---- MyAssetStaticManager.GetModuleCompound(String) ----

        [Fact]
        public void GetModuleCompound_GivesTheModulesRelationships_AndNoneForLevelUp()
        {
            var manager = Manager();
            var slow = Mod<AOESlowOnKill>(set: m => m.SlowOnHitBonus = new[] { 0.1f });
            var levelUp = Mod<LevelUp>();
            var mods = new List<ModulePrototype> { slow, Mod<SlowOnHit>(), levelUp };

            Assert.Equal(new[] { (typeof(AOESlowOnKill), typeof(SlowOnHit), true) }, Rel(manager.GetModuleCompound(slow, mods)));
            // LevelUp gets no relationships of its own, while AOESlowOnKill's SlowOnHitBonus links
            // it to SlowOnHit.
            Assert.Empty(manager.GetModuleCompound(levelUp, mods));
        }

        [Fact]
        public void GetModuleCompoundString_GivesTheDescription_OrLevelUpsInteractionString()
        {
            var manager = Manager();
            var fear = Mod<Fear>();
            var levelUp = Mod<LevelUp>();
            var mods = new List<ModulePrototype> { fear, levelUp };

            Assert.Equal(Calc(fear, fear, levelUp).desc, manager.GetModuleCompoundString(fear, mods));
            Assert.Equal(levelUp.GetInteractionString(mods.ToArray()), manager.GetModuleCompoundString(levelUp, mods));
        }
    }
}
