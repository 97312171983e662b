using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The attacking part of a tower. It reports targets entering and leaving its range and its
/// reload to the AI, and on a hit deals its damage (with crits, and element factors applied by the
/// target) to the target or to every enemy in its AOE, then runs the tower's module effects.
/// </summary>
public class ModuleAttacker : MonoBehaviour, IAttacker
{
    /// <summary>
    /// Layer mask of units (layer 9), the same one the AI and the modules search.
    /// </summary>
    private const int UNIT_LAYER_MASK = 512;

    private float damage;
    private float attackSpeed;
    private float maxRange;
    private float aoeRange;
    private float criticalChance;
    private float criticalMultiplier = 1;

    /// <summary>
    /// Damage and speed from the stats last set up, without buffs.
    /// </summary>
    private float baseDamage;
    private float baseAttackSpeed;

    private int side;
    private TowerBase tower;
    private ElementType element = ElementType.None;
    private TowerAttackVisual visual;
    /// <summary>
    /// A melee visual takes the hit from AttackStartEvent and lands it at its animation's hit event.
    /// </summary>
    private BasicMeleeVisual meleeVisual;

    private Action<TowerBase, ITarget, float, float> onHit;
    private Action<TowerBase, ITarget, float> onHitBuff;
    private Action<TowerBase, ITarget, float> onKill;
    private Action<TowerBase, ITarget, float, float> aoeOnKill;

    /// <summary>
    /// Works only between OnSpawnEnd and Die_Uninit.
    /// </summary>
    private bool isOn;
    private bool isReady = true;
    private float reloadLeft;
    private List<ITarget> targetsInRange = new List<ITarget>();

    #region IAttacker
    public event Action<IAttacker, Vector3, ITarget, Action<float, float, Vector3>> AttackStartEvent;
    public event Action<int> IJustHaveMadenCrit;
    public event Action<IAttacker, ITarget> TargetInRange;
    public event Action<IAttacker> ReadyToFireEvent;
    public event Action<IAttacker, ITarget> TargetGoOutOfRange;

    /// <summary>
    /// Buffs add to it and take their part back when they end.
    /// </summary>
    public float Damage
    {
        get { return damage; }
        set { damage = value; }
    }
    /// <summary>
    /// Attacks per second.
    /// </summary>
    public float AttackSpeed
    {
        get { return attackSpeed; }
        set { attackSpeed = value; }
    }
    public float MaxRange { get { return maxRange; } }
    public float AOERange { get { return aoeRange; } }
    /// <summary>
    /// Seconds between two attacks: speed 2 gives 0.5.
    /// </summary>
    public float AttackDelay
    {
        get { return attackSpeed > 0 ? 1f / attackSpeed : Mathf.Infinity; }
    }
    /// <summary>
    /// Damage per second with the average crit bonus.
    /// </summary>
    public float DPS
    {
        get { return damage * attackSpeed * (1 + criticalChance * (criticalMultiplier - 1)); }
    }
    #endregion

    private void Awake()
    {
        visual = GetComponentInChildren<TowerAttackVisual>();
        meleeVisual = GetComponentInChildren<BasicMeleeVisual>();
    }

    /// <summary>
    /// Takes the tower's stats and module effects. Bonuses added by running buffs are kept, so a
    /// buff that ends after a level up takes back only its own part.
    /// </summary>
    public void Setup(TowerBase tower, TowerStats stats, ModulePrototype[] modules, ElementType element)
    {
        damage = stats.Damage + (damage - baseDamage);
        attackSpeed = stats.AtkSpeed + (attackSpeed - baseAttackSpeed);
        baseDamage = stats.Damage;
        baseAttackSpeed = stats.AtkSpeed;
        this.tower = tower;
        this.element = element;
        maxRange = stats.Range;
        aoeRange = stats.AOE;
        criticalChance = stats.CriticalChance;
        criticalMultiplier = stats.CriticalMultiler;

        onHit = OnHitModule.SumEffects(modules);
        onHitBuff = OnHitBuffModule.SumEffects(modules);
        onKill = OnKillModule.SumEffects(modules);
        aoeOnKill = AOEOnKillModule.SumEffects(modules);
    }

    public void SetSide(int side)
    {
        this.side = side;
    }

    public void OnSpawnEnd()
    {
        isOn = true;
        isReady = true;
    }

    public void Die_Uninit()
    {
        isOn = false;
        targetsInRange.Clear();
    }

    /// <summary>
    /// Enemies that are alive and may be attacked. The target may be null.
    /// </summary>
    public bool CanPossiblyAttack(ITarget target)
    {
        return target != null && target.Side != side && target.HP > 0 && target.EnabledToAttack;
    }

    /// <summary>
    /// Range is measured on the ground plane from the tower to the target.
    /// </summary>
    public bool IsInRange(ITarget target)
    {
        if (target == null || target.HP <= 0)
            return false;
        Vector3 d = target.GlobalPosition - transform.position;
        d.y = 0;
        return d.sqrMagnitude <= maxRange * maxRange;
    }

    /// <summary>
    /// Attackable enemies in range, the nearest first.
    /// </summary>
    public ITarget[] TargetsInRange()
    {
        List<ITarget> result = new List<ITarget>();
        Collider[] colliders = Physics.OverlapSphere(transform.position, maxRange, UNIT_LAYER_MASK, QueryTriggerInteraction.Ignore);
        if (colliders != null)
            foreach (Collider col in colliders)
            {
                ITarget target = col.GetComponent<ITarget>();
                if (CanPossiblyAttack(target) && IsInRange(target) && !result.Contains(target))
                    result.Add(target);
            }
        Vector3 position = transform.position;
        result.Sort((a, b) => (a.GlobalPosition - position).sqrMagnitude.CompareTo((b.GlobalPosition - position).sqrMagnitude));
        return result.ToArray();
    }

    /// <summary>
    /// Fires at the target when reloaded and the target is in range; otherwise nothing happens and
    /// the AI fires again on ReadyToFireEvent. The hit lands at once, when the tower's
    /// projectile arrives, or at a melee visual's hit event.
    /// </summary>
    public void Attack(ITarget target)
    {
        if (!isOn || !isReady || !CanPossiblyAttack(target) || !IsInRange(target))
            return;

        isReady = false;
        if (tower != null)
            tower.OnAttack(target);
        // The delay is read after the attack effects, so a speed buff from this shot counts.
        reloadLeft = AttackDelay;

        Action<float, float, Vector3> onAttackConnected = (extraDamage, factor, point) => Hit(target, extraDamage, factor);
        if (AttackStartEvent != null)
            AttackStartEvent(this, target.GlobalPosition, target, onAttackConnected);

        if (visual == null ? meleeVisual == null : !visual.Shoot(target, element, aoeRange, AttackDelay, onAttackConnected))
            onAttackConnected(0, 1, Vector3.zero);
    }

    private void Update()
    {
        if (!isOn)
            return;

        if (!isReady)
        {
            reloadLeft -= Time.deltaTime;
            if (reloadLeft <= 0)
            {
                isReady = true;
                if (ReadyToFireEvent != null)
                    ReadyToFireEvent(this);
            }
        }

        UpdateTargets();
    }

    /// <summary>
    /// Reports targets that left the range (or died) and targets that came in. While reloaded it
    /// reports every target in range again, so an AI that was switched off finds them again.
    /// </summary>
    private void UpdateTargets()
    {
        ITarget[] current = TargetsInRange();

        for (int i = targetsInRange.Count - 1; i >= 0; i--)
        {
            ITarget old = targetsInRange[i];
            if (Array.IndexOf(current, old) == -1)
            {
                targetsInRange.RemoveAt(i);
                if (TargetGoOutOfRange != null)
                    TargetGoOutOfRange(this, old);
            }
        }

        foreach (ITarget target in current)
        {
            if (!isOn)
                return;
            bool isNew = !targetsInRange.Contains(target);
            if (isNew)
                targetsInRange.Add(target);
            if ((isNew || isReady) && TargetInRange != null)
                TargetInRange(this, target);
        }
    }

    /// <summary>
    /// The shot connects: the damage (plus extraDamage, times factor) is rolled for a crit once and
    /// dealt to the target, or to every enemy within AOERange of it.
    /// </summary>
    private void Hit(ITarget target, float extraDamage, float factor)
    {
        float dmg = (damage + extraDamage) * factor;
        if (criticalChance > 0 && UnityEngine.Random.value < criticalChance)
        {
            dmg *= criticalMultiplier;
            if (IJustHaveMadenCrit != null)
                IJustHaveMadenCrit((int)dmg);
        }

        if (aoeRange <= 0)
        {
            DealDamage(target, dmg);
            return;
        }

        List<ITarget> targets = new List<ITarget>();
        if (target != null)
            targets.Add(target);
        Vector3 center = target != null ? target.GlobalPosition : transform.position;
        foreach (Collider col in Physics.OverlapSphere(center, aoeRange, UNIT_LAYER_MASK, QueryTriggerInteraction.Ignore))
        {
            ITarget other = col.GetComponent<ITarget>();
            if (CanPossiblyAttack(other) && !targets.Contains(other))
                targets.Add(other);
        }
        foreach (ITarget t in targets)
            DealDamage(t, dmg);
    }

    /// <summary>
    /// Element factors are applied by the target. Energy and other on-hit effects follow every
    /// hit; buffs go only on a survivor, and the kill effects run when this hit killed it.
    /// </summary>
    private void DealDamage(ITarget target, float dmg)
    {
        if (target == null || target.HP <= 0)
            return;

        UnitTarget unitTarget = target as UnitTarget;
        if (unitTarget != null)
            unitTarget.TakeDamage(dmg, DamageType.NORMAL, element, this);
        else
            target.TakeDamage(dmg, DamageType.NORMAL);

        if (onHit != null)
            onHit(tower, target, dmg, 1);
        if (target.HP > 0)
        {
            if (onHitBuff != null)
                onHitBuff(tower, target, 1);
        }
        else
        {
            if (onKill != null)
                onKill(tower, target, 1);
            if (aoeOnKill != null)
                aoeOnKill(tower, target, 1, 1);
        }
    }
}
