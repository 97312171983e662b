/*
 * Runs the life of a pooled enemy unit. Init copies a UnitStats onto the target and movement
 * components, and death broadcasts messages and spawns any hydra children at the death spot.
 * DieEnd then destroys buffs and hands the unit back to UnitPoolSpawner. The Unspawned flag picks
 * unspawn messages over die messages in both death steps. Shield events from UnitTarget are raised
 * again through this class's own events so a visual can listen here, and a short coroutine logs an
 * error when a freshly started unit has not moved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DefaultNamespace;
using UnityEngine;

public class UnitBase : Base
{
    public int EnergyCollect;

    public bool ReachedTheExit;
    public bool Unspawned;
    /// <summary>
    /// Static, so it is shared by every UnitBase. It cycles 0, 1, 2 over successive Init calls.
    /// </summary>
    private static int visualOffsetCount = 0;
    private int temp;
    [SerializeField] private Transform visualtStartPosition;

    public UnitBase()
    {
    }

    /// <summary>
    /// Stats of units to spawn where this one dies. Only HydraStats fills it, in Init, and death,
    /// exit and ClearChild empty it.
    /// </summary>
    private List<UnitStats> childs = new List<UnitStats>();

    #region Events

    public event Action OnShieldDamage;
    public event Action OnShieldDestroyed;
    public override event Action<IBaseControl> DieStartEvent;

    #endregion

    /// <summary>
    /// Children are cleared first, so a unit leaving at the exit spawns none. Unspawned makes
    /// DieStart and DieEnd broadcast unspawn messages instead of die messages.
    /// </summary>
    public void DieOnReachedTheExit()
    {
        ClearChild();
        ReachedTheExit = true;

        HaveSoul = false;
        Unspawned = true;
        if (myTarget != null)
            myTarget.DieMotherFuckerDie();
    }

    public void MoveToExit()
    {
        if (myMovement != null)
        {
            IsExitMove = true;
            myMovement.FollowPath(null);
        }
    }

    #region Properties

    [ExposeProperty]
    public bool HaveSoul
    {
        // Reads as false when there is no UnitTarget.
        get => (myTarget as UnitTarget)?.HasSoul ?? false;
        set
        {
            if (myTarget != null)
                (myTarget as UnitTarget).HasSoul = value;
        }
    }

    [ExposeProperty]
    public bool IsExitMove
    {
        get => myMovement?.MoveToExit ?? false;
        // Setting true also restarts path following with a null path. The flag is mirrored to
        // UnitTarget.IsMovingToExit.
        set
        {
            if (myMovement != null)
            {
                myMovement.MoveToExit = value;
                if (value)
                    myMovement.FollowPath(null);
            }

            if ((myTarget as UnitTarget) != null) (myTarget as UnitTarget).IsMovingToExit = value;
        }
    }

    #endregion

    public void ClearChild()
    {
        childs.Clear();
    }

    /// <summary>
    /// Result listeners are removed before anything else. Next come the broadcast, the child
    /// spawns, the DieStartEvent and finally DisableAll.
    /// </summary>
    protected override void DieStart(ITarget target)
    {
        Messenger<GameResultEnum, int>.RemoveListener("Game_Result", OnGameResult);
        Messenger<int>.RemoveListener("Game_End", OnGameEnd);
        if (Unspawned)
        {
            Messenger<UnitBase>.Broadcast("UnspawnStart", this, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            Messenger<IBaseInfo>.Broadcast("Object_Die_Start", this, MessengerMode.DONT_REQUIRE_LISTENER);
        }


        // Each child appears at this unit's position with the parent's exit-move flag and can be
        // attacked at once.
        foreach (var uStats in childs)
            UnitPoolSpawner.Link.SpawnUnitInPosition(uStats, null, UnitPoolSpawner.UnitSide, transform.position, IsExitMove).myTarget
                .EnabledToAttack = true;

        childs.Clear();

        DieStartEvent?.Invoke(this);

        DisableAll();
    }

    /// <summary>
    /// Errors in the broadcasts or the buff cleanup are only logged, so the soul reset and the
    /// return to the pool still happen.
    /// </summary>
    public override void DieEnd()
    {
        try
        {
            if (Unspawned)
            {
                Messenger<UnitBase>.Broadcast("UnspawnEnd", this, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                Messenger<UnitBase>.Broadcast("Object_Die_End", this);
            }

            Messenger<GameResultEnum, int>.RemoveListener("Game_Result", OnGameResult);
            Messenger<int>.RemoveListener("Game_End", OnGameEnd);
            // Buffs are destroyed immediately so a reused unit starts with none.
            var buffs = GetComponents<Buff>();
            foreach (var buff in buffs)
                DestroyImmediate(buff);
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }

        HaveSoul = false;
        UnitPoolSpawner.Link.CollectUnit(this);
    }

    /// <summary>
    /// Resets a pooled unit for a new life from the given stats. HP and shield both start at their
    /// maximums.
    /// </summary>
    public void Init(UnitStats stats)
    {
        Unspawned = false;
        childs.Clear();
        // Copied into a new list so clearing it on death does not empty the HydraStats' own list.
        if (stats is HydraStats)
            childs = new List<UnitStats>((stats as HydraStats).childs);

        _myObjectType = ObjectType.UNIT;
        _myRace = Race.NONE;
        _objectId = "Unit";

        _timeMax = -1;
        _hasFly = false;
        rangeOfView = 0;
        _level = 0;

        // Components are looked up once and then cached across reuses.
        if (myTarget == null)
            myTarget = GetComponent<ITarget>();

        (myTarget as BasicTarget).MaxHP = stats.MaxHp;
        (myTarget as BasicTarget).HP = stats.MaxHp;
        (myTarget as BasicTarget).MyArmorType = stats.UnitArmorType;
        (myTarget as UnitTarget).MyElement = stats.MyElement;
        (myTarget as UnitTarget).MaxShield = stats.MaxShield;
        (myTarget as UnitTarget).Shield = stats.MaxShield;

        if (myMovement == null)
            myMovement = GetComponent<IMovement>();

        myMovement.MoveSpeed = stats.MoveSpeed;
        IsExitMove = false;

        EnergyCollect = stats.Energy;
        HaveSoul = false;

        // StartCoroutine needs an active GameObject, so the check is skipped otherwise.
        if (gameObject.activeInHierarchy)
            StartCr();
        if (visualtStartPosition != null)
        {
            // Successive units get x offsets of 0.45, 0 and -0.45, and the fourth gets 0.45 again.
            visualtStartPosition.localPosition = visualOffsetCount == 0 ? new Vector3(delta, 0, 0) :
                visualOffsetCount == 1         ? Vector3.zero : new Vector3(-delta, 0, 0);
            visualOffsetCount++;
            if (visualOffsetCount >= 3)
                visualOffsetCount = 0;
        }
    }

    float delta = 0.45f;

    private void StartCr()
    {
        if (check != null) StopCoroutine(check);
        check = CheckMoveMent();

        StartCoroutine(check);
    }

    Vector3 startPosition = Vector3.zero;
    IEnumerator check;

    /// <summary>
    /// Records the position, waits half a second and logs when it is unchanged. Unity's Vector3 ==
    /// compares within a small tolerance.
    /// </summary>
    private IEnumerator CheckMoveMent()
    {
        startPosition = transform.position;
        yield return new WaitForSeconds(0.5f);
        if (startPosition == transform.position)
        {
            DontStart();
        }
    }

    private void DontStart()
    {
        Debug.LogError("don't walk" + transform.position);
    }

    DefaultUnitVisual MyModel;

    public override void Awake()
    {
        base.Awake();
        MyModel = GetComponentInChildren<DefaultUnitVisual>();

        if (gameObject.activeInHierarchy)
            StartCr();
    }

    /// <summary>
    /// The model is swapped in before the three-argument spawn runs.
    /// </summary>
    internal void SpawnItselfStart(int side, Vector3 position, Path path, ModelEnum model)
    {
        MyModel.ActivateModel(model);
        SpawnItselfStart(side, position, path);
    }

    #region Event Handling

    /// <summary>
    /// OnDestroy removes these two relay handlers.
    /// </summary>
    protected override void SubscribeToEvents()
    {
        base.SubscribeToEvents();
        if (myTarget != null)
        {
            (myTarget as UnitTarget).OnShieldDamage += OnShieldDamageRelay;
            (myTarget as UnitTarget).OnShieldDestroyed += OnShieldDestroyedRelay;
        }
    }

    void OnShieldDestroyedRelay()
    {
        OnShieldDestroyed?.Invoke();
    }

    void OnShieldDamageRelay()
    {
        OnShieldDamage?.Invoke();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (myTarget != null)
        {
            (myTarget as UnitTarget).OnShieldDamage -= OnShieldDamageRelay;
            (myTarget as UnitTarget).OnShieldDestroyed -= OnShieldDestroyedRelay;
        }
    }

    #endregion
}
