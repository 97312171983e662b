using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tower built from a design (Prototype): its stats come from the basis, the bought upgrades,
/// the element, its level and the modules unlocked at that level. It attacks through BasicAI and
/// its ModuleAttacker, levels up and is sold for energy.
/// </summary>
public class TowerBase : Base
{
    /// <summary>
    /// Side of the player's towers; they attack targets of any other side (units are on side 0).
    /// </summary>
    public const int TOWER_SIDE = 1;

    /// <summary>
    /// Shown while the tower is selected; may be empty.
    /// </summary>
    [SerializeField]
    private GameObject selectionView;

    private Prototype myPrototype;
    private DropArea myDropArea;
    private ModulePrototype[] myModes = new ModulePrototype[0];
    private TowerStats currentStats = new TowerStats();
    private float spentEnergy;
    private bool isWorking;
    private bool isSold;

    /// <summary>
    /// Raised on every attack with the tower and its target.
    /// </summary>
    public event Action<TowerBase, ITarget> OnAttackTower;
    /// <summary>
    /// Raised every frame while the tower works.
    /// </summary>
    public event Action<TowerBase> OnUpdateTower;

    public Prototype MyPrototype { get { return myPrototype; } }
    public int MyLevel { get { return Level; } }
    public ElementType MyElement
    {
        get
        {
            if (myPrototype == null || myPrototype.MyElement == null)
                return ElementType.None;
            return myPrototype.MyElement.EType;
        }
    }
    /// <summary>
    /// Modules working at the current level: slot i works from level 2(i+1), so level 5 has the
    /// first two. Empty slots are left out; a working LevelUp raises the others' levels.
    /// </summary>
    public ModulePrototype[] MyModes { get { return myModes; } }

    /// <summary>
    /// Levels go from 1 to the number of basis level costs.
    /// </summary>
    public bool IsMaxLevel
    {
        get
        {
            int[] costs = myPrototype != null && myPrototype.MyBasis != null ? myPrototype.MyBasis.BaseLevelUpCost : null;
            return costs == null || MyLevel >= costs.Length;
        }
    }
    /// <summary>
    /// Energy for the next level, with the modules' cost changes; 0 at the top level.
    /// </summary>
    public int LevelUpCost { get { return IsMaxLevel ? 0 : currentStats.Cost; } }
    /// <summary>
    /// Energy for the next level before the modules change it.
    /// </summary>
    public int BaseLevelUpCost { get { return currentStats.BaseCost; } }
    /// <summary>
    /// Energy paid for the tower so far (building and levels); selling returns it.
    /// </summary>
    public float GetSpendEnergy { get { return spentEnergy; } }
    /// <summary>
    /// The player's energy: what the tower's modules add here goes to the EnergyGenerator.
    /// </summary>
    public float Energy
    {
        get { return EnergyGenerator.Link != null ? EnergyGenerator.Link.Energy : 0; }
        set
        {
            if (EnergyGenerator.Link != null)
                EnergyGenerator.Link.Energy = value;
        }
    }
    /// <summary>
    /// Damage and attack speed of the current level without buffs.
    /// </summary>
    public float BaseDamage { get { return currentStats.Damage; } }
    public float BaseAttackSpeed { get { return currentStats.AtkSpeed; } }

    /// <summary>
    /// Sets the tower up from its design on a drop area and starts it. buildCost is the energy
    /// already paid for building.
    /// </summary>
    public void Init(Prototype prototype, DropArea dropArea, int buildCost)
    {
        myPrototype = prototype;
        myDropArea = dropArea;
        spentEnergy = buildCost;
        Init(new BaseStats { MyRace = Race.NONE, Level = 1 }, ObjectType.TOWER, prototype.PrototypeId);
        ApplyLevel();
        SpawnItselfStart(TOWER_SIDE);
    }

    /// <summary>
    /// The tower needs no spawn animation: it starts working a frame after it is placed, when Start
    /// has subscribed its components.
    /// </summary>
    protected override IEnumerator Spawn(int side, Vector3 position)
    {
        IEnumerator spawn = base.Spawn(side, position);
        while (spawn.MoveNext())
            yield return spawn.Current;
        yield return null;
        SpawnEnd();
        isWorking = true;
    }

    private void Update()
    {
        if (isWorking && OnUpdateTower != null)
            OnUpdateTower(this);
    }

    /// <summary>
    /// Stats at a level: the basis values raised by the element, the upgrades and the level steps,
    /// then the modules working at that level. Cost is the price of the step to the next level.
    /// </summary>
    private TowerStats CalculateStats(int level)
    {
        TowerStats ts = new TowerStats();
        Basis basis = myPrototype.MyBasis;
        Element element = myPrototype.MyElement;

        float damageK = 1, speedK = 1, rangeK = 1, aoeK = 1, costK = 1;
        if (element != null)
        {
            damageK += element.DamageBonus;
            speedK += element.AtkSpeedBonus;
            rangeK += element.RangeBonus;
            aoeK += element.AOEBonus;
            costK += element.CostBonus;
        }
        if (myPrototype.MyUpgrades != null)
            foreach (Upgrade upgrade in myPrototype.MyUpgrades)
            {
                if (upgrade == null) continue;
                damageK += upgrade.DamageBonus;
                speedK += upgrade.AtkSpeedBonus;
                rangeK += upgrade.RangeBonus;
            }
        // Entry i of the increments is added on reaching level i + 2.
        damageK += SumSteps(basis.BaseDmgInc, level);
        speedK += SumSteps(basis.BaseASInc, level);
        rangeK += SumSteps(basis.BaseRangeInc, level);

        ts.Damage = basis.BaseDamage * damageK;
        ts.AtkSpeed = basis.BaseAttackSpeed * speedK;
        ts.Range = basis.BaseRange * rangeK;
        ts.AOE = basis.BaseAOE * aoeK;

        // Entry 0 of the level costs is the building price; entry L is the step from level L.
        int[] costs = basis.BaseLevelUpCost;
        ts.BaseCost = costs != null && level < costs.Length ? (int)(costs[level] * costK) : 0;
        ts.Cost = ts.BaseCost;

        ModulePrototype[] modes = WorkingModes(level);
        ModulePrototype.ApplyDefaultBonus(modes, ts);
        ModulePrototype.ApplyCostChange(myPrototype.MyModes, level, ts);
        Action<TowerStats> staticBonus = StaticBonusModule.SumEffects(modes);
        if (staticBonus != null)
            staticBonus(ts);
        return ts;
    }

    private static float SumSteps(float[] steps, int level)
    {
        float sum = 0;
        if (steps != null)
            for (int i = 0; i < level - 1 && i < steps.Length; i++)
                sum += steps[i];
        return sum;
    }

    private ModulePrototype[] WorkingModes(int level)
    {
        List<ModulePrototype> result = new List<ModulePrototype>();
        ModulePrototype[] all = myPrototype.MyModes;
        for (int i = 0; i < level / 2 && i < all.Length; i++)
            if (all[i] != null)
                result.Add(all[i]);
        global::LevelUp.LevelUpModules(ref result);
        return result.ToArray();
    }

    /// <summary>
    /// Works out the current level: stats and module effects go to the attackers, and the bonus
    /// modules are set up again for the new module set.
    /// </summary>
    private void ApplyLevel()
    {
        currentStats = CalculateStats(MyLevel);
        myModes = WorkingModes(MyLevel);

        if (myAttackers != null)
            foreach (IAttacker attacker in myAttackers)
            {
                ModuleAttacker moduleAttacker = attacker as ModuleAttacker;
                if (moduleAttacker != null)
                    moduleAttacker.Setup(this, currentStats, myModes, MyElement);
            }

        OnAttackTower = null;
        OnUpdateTower = null;
        Action<TowerBase> baseBonus = BaseBonusModule.SumEffects(myModes);
        if (baseBonus != null)
            baseBonus(this);
    }

    /// <summary>
    /// Called by the tower's attacker when it fires.
    /// </summary>
    public void OnAttack(ITarget target)
    {
        if (OnAttackTower != null)
            OnAttackTower(this, target);
    }

    public TowerStats GetNextTowerStats()
    {
        return CalculateStats(MyLevel + 1);
    }

    /// <summary>
    /// Pays the level-up cost and moves to the next level; nothing happens at the top level or
    /// without enough energy.
    /// </summary>
    public void LevelUp()
    {
        if (isSold || IsMaxLevel || EnergyGenerator.Link == null)
            return;
        int cost = LevelUpCost;
        if (!EnergyGenerator.Link.Spend(cost))
            return;
        spentEnergy += cost;
        Level = MyLevel + 1;
        ApplyLevel();
    }

    public void SelectTower(bool select)
    {
        if (selectionView != null)
            selectionView.SetActive(select);
    }

    /// <summary>
    /// Returns the spent energy, frees the drop area and removes the tower. DieStart removes the
    /// game listeners and switches the components off; the object is then destroyed. sellTime is
    /// not used by this tower.
    /// </summary>
    public void SellTower(float sellTime)
    {
        if (isSold)
            return;
        isSold = true;
        isWorking = false;

        if (EnergyGenerator.Link != null)
            EnergyGenerator.Link.AddEnergy(spentEnergy);
        if (myDropArea != null)
        {
            myDropArea.SetObstacle(false, false);
            myDropArea.Availiable = true;
        }
        DieStart(null);
        Destroy(gameObject);
    }
}
