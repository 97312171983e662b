using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;


/*
 * Main класс юнита или здания.
 * Отвечает за управление юнитом или зданием.
 */
public class Base : MonoBehaviour, IBaseControl, IBaseInfo
{
    //Блок компонента управляемого юнитом
    #region Components that control Base
    [SerializeField]
    protected IMovement myMovement;
    [SerializeField]
    protected IAttacker[] myAttackers;
    [SerializeField]
    protected ISpawner mySpawner;
    [SerializeField]
    protected IUnitAI myAI;
    [SerializeField]
    public ITarget myTarget { get; set; }
    #endregion

    [SerializeField]
    protected ObjectType _myObjectType;
    [SerializeField]
    protected Race _myRace;
    [SerializeField]
    protected string _objectId;
    [SerializeField]
    protected float _timeMax;

    [SerializeField]
    private int _side;

    /// <summary>
    /// Время, когда юнит закончил появляться на карте.
    /// </summary>
    protected float startTime;

    /// <summary>
    /// NavMeshAgent юнита.
    /// </summary>
    private NavMeshAgent myNavAgent;

    #region InfoBase
    /// <summary>
    /// Reports the transform position even when an ITarget supplies a different GlobalPosition.
    /// </summary>
    public Vector3 Position { get { return transform.position; } }
    /// <summary>
    /// AI юнита.
    /// </summary>
    public IUnitAI MyAI { get { return myAI; } }
    /// <summary>
    /// Это событие если нашу цель кто-то избежал
    /// </summary>
    public event Action<string> IJustHaveEvaded;
    /// <summary>
    /// это событие если мы нанесли критическую атаку
    /// </summary>
    public event Action<int> IJustHaveMadenCrit;
    /// <summary>
    /// Куд-стейт изменился.
    /// </summary>
    public event Action MoveStateChanged;
    /// <summary>
    /// Куд-AI изменился.
    /// </summary>
    public virtual event Action<AIStatesEnum, AIStatesEnum> AiStateChanged;

    /// <summary>
    /// Может ли юнит летать.
    /// </summary>
    [ExposeProperty]
    public bool HasFly
    {
        get
        {
            return _hasFly;
        }

        set
        {
            this._hasFly = value;
            // Pushes the flag to the target only if it is already resolved. SubscribeToEvents
            // pushes it again in Start, so a value set before then still reaches it.
            if (myTarget != null)
                myTarget.HasFly = this._hasFly;
        }
    }
    /// <summary>
    /// Блок для переменной HasFly.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    protected bool _hasFly;
    /// <summary>
    /// Радиус видимости юнита.
    /// </summary>
    [ExposeProperty]
    public float RangeOfView {
        get
        {
            return rangeOfView;
        }

        set
        {
            // The AI copy is updated here. The value handed to SetComponent in Awake is not
            // refreshed by anything else.
            rangeOfView = value;
            if (myAI != null)
                myAI.RangeOfView = value;
        }
    }
    /// <summary>
    /// Блок для переменной RangeOfView.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    protected float rangeOfView;
    /// <summary>
    /// Уровень здания.
    /// </summary>
    public int Level { get { return _level; } set { _level = value; } }
    /// <summary>
    /// Блок для переменной Leve.
    /// </summary>
    [HideInInspector]
    [SerializeField]
    protected int _level;
    #endregion

    #region Сonstants for base object height offset
    /// <summary>
    /// Высота полета юнита.
    /// </summary>
    protected const int FLY_Z_OFFSET = 200;
    /// <summary>
    /// Сонстата для подсчета применения к Z юнита.
    /// </summary>
    protected const int GROUND_Z_OFFSET = 20;
    #endregion

    #region Events, Proprtyes and End/Start functions
    /// <summary>
    /// Событие вызывается если юнит получил урон.
    /// </summary>
    public event Action<int, DamageType> TakeDamageEvent;
    /// <summary>
    /// Событие вызывается при нанесении урона другому юниту.
    /// </summary>
    public event Action<IAttacker, Vector3, ITarget, Action<float, float, Vector3>> BaseAttackStartEvent;
    /// <summary>
    /// Событие вызывается если юнит заспавнил других юнитов
    /// </summary>
    public event Action<IBaseControl> UnitSpawnedEvent;
    /// <summary>
    /// Событие вызывается если юнит умер.
    /// </summary>
    public virtual event Action<IBaseControl> DieStartEvent;
    /// <summary>
    /// Событие вызывается когда юнит начинает появляться на карте.
    /// </summary>
    public event Action SpawnStartEvent;
    /// <summary>
    /// Событие вызывается когда юнит заканчивает появляться на карте.
    /// </summary>
    public event Action<IBaseControl> SpawnEndEvent;

    /// <summary>
    /// Текущее HP юнита.
    /// </summary>
    public float HP
    {
        get
        {
            if (myTarget != null)
                return myTarget.HP;

            // With no ITarget the object reports infinite HP, so any "HP > 0" check treats it as
            // alive.
            return Mathf.Infinity;
        }
    }
    /// <summary>
    /// Максимальное HP юнита.
    /// </summary>
    public float MaxHP
    {
        get
        {
            if (myTarget != null)
                return myTarget.MaxHP;

            // With no ITarget MaxHP is 0, so the lifetime coroutine ticks 0 damage and then only
            // the final death call matters.
            return 0;
        }
    }

    /// <summary>
    /// Интерфейс IAttackerInfo для работы с юнитами без управления.
    /// </summary>
    public IAttackerInfo[] MyAttackers
    {
        get
        {
            return myAttackers;
        }
    }
    /// <summary>
    /// Двигается ли юнит.
    /// </summary>
    public bool IsMoving
    {
        get
        {
            if (myMovement != null)
                return myMovement.IsMoving;
            return false;
        }
    }
    /// <summary>
    /// Появляется ли юнит.
    /// </summary>
    public bool IsSpawning
    {
        get
        {
            if (mySpawner != null)
                return mySpawner.IsSpawning;
            return false;
        }
    }

    /// <summary>
    /// Shuts down every component that is present. Each one is null-checked because any of them may
    /// be absent on a given prefab.
    /// </summary>
    protected void DisableAll()
    {
        if (myAI != null)
            myAI.Die_Uninit();
        if (mySpawner != null)
            mySpawner.Die_Uninit();
        if (myAttackers != null && myAttackers.Length > 0)
            foreach (IAttacker atacker in myAttackers)
                atacker.Die_Uninit();
        if (myMovement != null)
            myMovement.Die_Uninit();
        if (myTarget != null)
            myTarget.Die_Uninit();
    }

    protected virtual void DieStart(ITarget target)
    {
        // Removes the game listeners before anything else, so an end or result broadcast arriving
        // during death cannot re-enter DieStart through OnGameResult.
        Messenger<GameResultEnum, int>.RemoveListener("Game_Result", OnGameResult);
        Messenger<int>.RemoveListener("Game_End", OnGameEnd);

        // Listeners are notified while the components are still active. DisableAll runs only after
        // both notifications.
        Messenger<IBaseInfo>.Broadcast("Object_Die_Start", this, MessengerMode.DONT_REQUIRE_LISTENER);

        if (DieStartEvent != null)
            DieStartEvent(this);

        DisableAll();
    }
    /// <summary>
    /// Detaches from the components it subscribed to in SubscribeToEvents, so they hold no handlers
    /// to a destroyed object.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (myTarget != null)
        {
            myTarget.DieStartEvent -= DieStart;
            myTarget.TakeDamageEvent -= OnTakeDamage;
            myTarget.IJustHaveEvaded -= MyTargedEvaded;
        }

        if (myAttackers != null && myAttackers.Length > 0)
            foreach (IAttacker atacker in myAttackers)
            {
                atacker.AttackStartEvent -= OnAttackStartEvent;
                atacker.IJustHaveMadenCrit -= MyAttackerMadeCrit;
            }

        if (myMovement != null)
            myMovement.MoveStateChanged -= MyMoveStateChanged;
    }
    #endregion

    #region Свойства описывающие юнит
    /// <summary>
    /// Тип юнита.
    /// </summary>
    public ObjectType MyObjectType
    {
        get
        {
            return _myObjectType;
        }
    }
    /// <summary>
    /// Рассса юнита.
    /// </summary>
    public Race MyRace
    {
        get
        {
            return _myRace;
        }
    }
    /// <summary>
    /// Id юнита.
    /// </summary>
    public string ObjectId
    {
        get
        {
            return _objectId;
        }
    }
    /// <summary>
    /// Сторона к которой отнасится юнит.
    /// </summary>
    public int Side
    {
        get { return _side; }
        // The side is fanned out to every component. Spawn assigns it only after the components
        // are resolved, so none of them misses it.
        protected set
        {
            _side = value;

            if (myAI != null)
                myAI.SetSide(_side);
            if (mySpawner != null)
                mySpawner.SetSide(_side);
            if (myTarget != null)
                myTarget.SetSide(_side);
            if (myAttackers != null && myAttackers.Length > 0)
                foreach (IAttacker attacker in myAttackers)
                    attacker.SetSide(_side);
        }
    }
    /// <summary>
    /// Сколько времени юнит существует.
    /// </summary>
    public float TimeCurrent
    {
        get
        {
            // startTime is set in SpawnEnd. Before that it is 0, so this returns the time since
            // the game started.
            return Time.time - startTime;
        }
    }
    /// <summary>
    /// Максимальное время жизни юнита.
    /// </summary>
    public float TimeMax
    {
        get
        {
            return _timeMax;
        }
    }
    /// <summary>
    /// Если true, то юнит и его AI ожидают анимацию, после анимации значение нужно поставить обратно в false.
    /// </summary>
    public bool WaitForAnimationEnd
    {
        get
        {
            // Needs an IUnitAI on the object. The getter and setter both go straight to myAI.
            return myAI.IsWaitingForAnimationEnd;
        }
        set
        {
            myAI.IsWaitingForAnimationEnd = value;
        }
    }

    /// <summary>
    /// Направление куда направлен юнит.
    /// </summary>
    public Vector3 MoveDirection
    {
        get
        {
            if (myMovement != null)
                return myMovement.Direction;

            // Objects without movement report Vector3.one, not a zero vector.
            return Vector3.one;
        }
    }
    #endregion

    #region  Доступные команды для управления юнитом
    /// <summary>
    /// Аттаковать цель.
    /// </summary>
    /// <param name="target">цель.</param>
    /// <param name="attacker">интерфейс атакующего объекта</param>
    public void Attack(ITarget target, IAttacker attacker)
    {
        // Only attackers belonging to this object are allowed to fire. Foreign or null attackers
        // are ignored.
        if (myAttackers != null && attacker != null && Array.IndexOf(myAttackers, attacker) != -1)
            attacker.Attack(target);
    }
    /// <summary>
    /// Указывает что юнит закончил работу.
    /// </summary>
    public virtual void DieEnd()
    {
		// Failures in the broadcast or in listener removal are swallowed so that Destroy below
		// always runs.
		try
		{
			Messenger<IBaseInfo>.Broadcast("Object_Die_End", this);

			Messenger<GameResultEnum, int>.RemoveListener("Game_Result", OnGameResult);
			Messenger<int>.RemoveListener("Game_End", OnGameEnd);
		}
		catch
		{
		}

        Destroy(gameObject);
    }
    /// <summary>
    /// Указать путь, по которой юнит должен передвигаться.
    /// </summary>
    /// <param name="path">объект класса Path</param>
    public void FollowPath(Path path)
    {
        if (myMovement != null)
            myMovement.FollowPath(path);
    }
    /// <summary>
    /// Заставляет юнита двигаться к цели.
    /// </summary>
    /// <param name="target">цель движения.</param>
    public void MoveToTarget(ITarget target)
    {
        if (myMovement != null)
            myMovement.MoveToTarget(target);
    }
    /// <summary>
    /// Инициализация юнита.
    /// </summary>
    /// <param name="stats">статистика юнита.</param>
    /// <param name="type">тип юнита.</param>
    /// <param name="ObjectId">id юнита.</param>
    public void Init(BaseStats stats, ObjectType type, string ObjectId)
    {
        _myObjectType = type;
        if (myMovement != null)
            myMovement.ObjectType = type;
        _myRace = stats.MyRace;
        _objectId = ObjectId;
        _timeMax = stats.TimeMax;
        _hasFly = stats.HasFly;
        RangeOfView = stats.RangeOfView;
        _level = stats.Level;
    }
    /// <summary>
    /// Включить или выключить респавн юнита.
    /// </summary>
    /// <param name="itSpawning">спавнятся или нет.</param>
    public void SetIsSpawningUnits(bool itSpawning)
    {
        if (mySpawner != null)
            mySpawner.IsSpawning = itSpawning;
    }

    #region Методы для спавна юнитов.
    /// <summary>
    /// Спавнит юнита.
    /// </summary>
    /// <param name="side">сторона юнита</param>
    /// <param name="position">Позиция юнита.</param>
    /// <param name="defaultScale">true если нужно сбросить масштаб</param>
    public void SpawnItselfStart(int side, Vector3 position, bool defaultScale)
    {
        // Only resets the scale when asked. The parameterless overload keeps the scale set in the
        // scene.
        if(defaultScale)
            transform.localScale = Vector3.one;

        StartCoroutine(Spawn(side, position));
    }
    /// <summary>
    /// Спавнит юнита по определенному пути.
    /// </summary>
    /// <param name="side"> сторона юнита</param>
    /// <param name="position">Позиция юнита</param>
    /// <param name="path">Путь юнита</param>
    public virtual void SpawnItselfStart(int side, Vector3 position, Path path)
    {
        // StartCoroutine runs Spawn synchronously up to its first yield, so components are already
        // looked up when the path is assigned below.
        SpawnItselfStart(side, position, true);
        if (myMovement != null)
            myMovement.SetPath = path;
    }
    /// <summary>
    /// Спавнит экземпляр класса.
    /// </summary>
    public void SpawnItselfStart()
    {
        SpawnItselfStart(Side, transform.position, false);
    }
    /// <summary>
    /// Корутина для спавна юнита.
    /// </summary>
    /// <param name="side"> сторона юнита.</param>
    /// <param name="position">Позиция юнита</param>
    /// <returns></returns>
    protected virtual IEnumerator Spawn(int side, Vector3 position)
    {
        // Lookups are repeated because fields may still be null here. Existing references are
        // kept.
        if (myTarget == null)
            myTarget = GetComponent<ITarget>();
        if (myMovement == null)
            myMovement = GetComponent<IMovement>();
        if (myAttackers == null)
            myAttackers = GetComponentsInChildren<IAttacker>();
        if (mySpawner == null)
            mySpawner = GetComponent<ISpawner>();
        if (myAI == null)
            myAI = GetComponent<IUnitAI>();
        // Everything below runs at the end of the frame, after the caller of SpawnItselfStart has
        // returned.
        yield return new WaitForEndOfFrame();

        Messenger<IBaseInfo>.Broadcast("Object_Spawn_Start", this, MessengerMode.DONT_REQUIRE_LISTENER);
        // These listeners are removed again in DieStart, DieEnd, OnGameEnd or OnGameResult.
        // Removal happens only on the paths that reach those methods.
        Messenger<int>.AddListener("Game_End", OnGameEnd);
        Messenger<GameResultEnum, int>.AddListener("Game_Result", OnGameResult);
        MoveToNavmeshHeight(position);


        NavMeshAgent agent = gameObject.GetComponent<NavMeshAgent>();
        if (agent != null)
        {
            // The avoidance priority is taken from the shared generator using the object type and
            // agent radius. Without a generator the agent keeps its existing priority.
            if (PriorityGenerator.link != null)
                agent.avoidancePriority = PriorityGenerator.link.GetLastPriority(MyObjectType, agent.radius);
            if (myMovement == null)
                myMovement = GetComponent<IMovement>();
            if (myMovement == null)
                agent.enabled = true;
            else
                agent.enabled = true;
        }

        // Set only after the components and agent are ready, so the setter propagates the side to
        // all of them.
        Side = side;


        // Raised only after the end-of-frame yield, so subscribers added in Start of the same
        // frame still receive it.
        if (SpawnStartEvent != null)
            SpawnStartEvent();
    }
    /// <summary>
    /// Помещает юнит на ближайчий NavMesh. В базовом классе ничего не делает.
    /// </summary>
    /// <param name="position">Позиция юнита.</param>
    protected virtual void MoveToNavmeshHeight(Vector3 position)
    {
    }
    #endregion

    /// <summary>
    /// Функция Unity
    /// </summary>
    public virtual void Awake()
    {
        myTarget = GetComponent<ITarget>();
        myMovement = GetComponent<IMovement>();
        myAttackers = GetComponentsInChildren<IAttacker>();
        mySpawner = GetComponent<ISpawner>();
        myAI = GetComponent<IUnitAI>();
        myNavAgent = GetComponent<NavMeshAgent>();
        // The movement gets the serialized object type; a later Init call pushes its own type.
        if (myMovement != null)
            myMovement.ObjectType = MyObjectType;
        //Если это юнит с AI
        if (myAI != null)
        {
            //то с помощью AI мы связываем все управляющие единицы.
            myAI.SetComponent(myTarget, myMovement, myAttackers, mySpawner, RangeOfView);
        }

    }
    /// <summary>
    /// Функция Unity
    /// </summary>
    public virtual void Start()
    {
        SubscribeToEvents();
    }
    /// <summary>
    /// Подписывает функции которые обрабатывают события которые происходят внутри любой компоненты класса Base.
    /// </summary>
    protected virtual void SubscribeToEvents()
    {
        if (myTarget != null)
        {
            myTarget.DieStartEvent += DieStart;
            myTarget.TakeDamageEvent += OnTakeDamage;
            myTarget.IJustHaveEvaded += MyTargedEvaded;
            // Pushes the flying flag now that the target exists, covering values set before Start.
            myTarget.HasFly = HasFly;
        }
        if (myAttackers != null && myAttackers.Length > 0)
            foreach (IAttacker atacker in myAttackers)
            {
                atacker.AttackStartEvent += OnAttackStartEvent;
                atacker.IJustHaveMadenCrit += MyAttackerMadeCrit;
            }

        if (mySpawner != null)
            mySpawner.SpawnEvent += OnUnitSpawnEvent;

        if (myMovement != null)
        {
            myMovement.HasFly = HasFly;

            myMovement.MoveStateChanged += MyMoveStateChanged;
        }

        if (myAI != null)
            myAI.StateChangedEvent += (a1, a2) =>
            {
                if (AiStateChanged != null)
                    AiStateChanged(a1, a2);
            };

    }

    protected void MyMoveStateChanged()
    {
        if (MoveStateChanged != null)
            MoveStateChanged();
    }
    protected void MyTargedEvaded()
    {
        if (IJustHaveEvaded != null)
            IJustHaveEvaded("evaded");
    }
    protected virtual void MyAttackerMadeCrit(int damage)
    {
        if (IJustHaveMadenCrit != null)
            IJustHaveMadenCrit(damage);
    }
    /// <summary>
    /// Спавнит юнита и возвращает его в заданном массиве.
    /// </summary>
    /// <returns></returns>
    public GameObject[] SpawnUnit()
    {
        if (mySpawner != null)
            return mySpawner.SpawnUnit(null);
        return null;
    }
    /// <summary>
    /// Незапланированная остановка передвижения юнита.
    /// </summary>
    public void StopMovement()
    {
        if (myMovement != null)
            myMovement.StopMovement();
    }
    /// <summary>
    /// Заставляет юнита получить урон.
    /// </summary>
    /// <param name="damage">количество наносимого урона.</param>
    /// <param name="type">тим урона.</param>
    public void TakeDamage(float damage, DamageType type)
    {
        if (myTarget != null)
            myTarget.TakeDamage(damage, type);
    }
    #endregion

    #region SpawnEnd - события срабатывающие когда юнит заспавнен
    /// <summary>
    /// Вызывает события SpawnEndEvent.
    /// </summary>
    protected void OnSpawnEnd()
    {
        Messenger<IBaseInfo>.Broadcast("Object_Spawn_End", this, MessengerMode.DONT_REQUIRE_LISTENER);
        if (SpawnEndEvent != null)
            SpawnEndEvent(this);
    }
    /// <summary>
    /// Функция срабатывающая при окончании спавна юнита.
    /// </summary>
    public virtual void SpawnEnd()
    {
        // Marks the start of the lifetime used by TimeCurrent.
        startTime = Time.time;
        if (myAI != null)
        {
            myAI.OnSpawnEnd();
            myAI.SetTurnedOn(true);

        }
        if (myTarget != null)
        {
            myTarget.OnSpawnEnd(true);
        }
        // A TimeMax of 0 or less means unlimited lifetime.
        if (TimeMax > 0)
            StartCoroutine(DieAfterTimeToLifeLeft(TimeMax));
        // GetComponentsInChildren returns an empty array rather than null, so this loop is valid
        // when Awake has run.
        foreach (IAttacker attacker in myAttackers)
            attacker.OnSpawnEnd();
        OnSpawnEnd();

        // Objects with no movement component, such as buildings, get the stone coroutine one
        // second later.
        if (myMovement == null)
            StartCoroutine(TurnIntoStone());
    }
    /// <summary>
    /// Корутина для превращения в камень.
    /// </summary>
    /// <returns></returns>
    protected IEnumerator TurnIntoStone()
    {
        yield return new WaitForSeconds(1);
        if (myNavAgent != null)
            myNavAgent.avoidancePriority = 0;
    }
    /// <summary>
    /// Корутина для смерти юнита после того как он проживет *TimeMax* секунд.
    /// </summary>
    /// <param name="timeToLife">Количество секунд перед смертью</param>
    /// <returns></returns>
    protected virtual IEnumerator DieAfterTimeToLifeLeft(float timeToLife)
    {
        // Drains MaxHP over whole seconds. For example, MaxHP 100 and 10 s gives 10 damage on each
        // of 10 ticks. A fractional time like 2.5 gives 3 ticks of 40, so the drain exceeds MaxHP.
        float hp = MaxHP / timeToLife;
        while (timeToLife > 0)
        {
            if (myTarget != null)
                myTarget.TakeDamage(hp, DamageType.TIME);
            yield return new WaitForSeconds(1);
            timeToLife--;
        }
        // A forced death is always triggered at the end, even if the drained HP has not reached
        // zero.
        if (myTarget != null)
            myTarget.DieMotherFuckerDie();
        else
            DieStart(null);
    }
    #endregion
    #region TAKE DAMAGE
    protected virtual void OnAttackStartEvent(IAttacker attacker, Vector3 point, ITarget target, Action<float, float, Vector3> OnAttackConnected)
    {
        if (BaseAttackStartEvent != null)
            BaseAttackStartEvent(attacker, point, target, OnAttackConnected);
    }

    protected void OnTakeDamage(int damage, DamageType type)
    {
        if (TakeDamageEvent != null)
            TakeDamageEvent(damage, type);
    }
    #endregion
    #region GAMEEND / GAMERESULT / SPAWN UNIT

    protected void OnGameEnd(int side)
    {
        try
        {
            if (MyAI != null)
                MyAI.SetTurnedOn(false);
        }
        catch
        { }

        Messenger<int>.RemoveListener("Game_End", OnGameEnd);
    }
    protected void OnGameResult(GameResultEnum result, int side)
    {
        // Only the listener for this object's own side is removed. Results for other sides merely
        // stop the movement.
        if (Side == side)
            Messenger<GameResultEnum, int>.RemoveListener("Game_Result", OnGameResult);

        // A win for this object's own side removes it through the normal death path.
        if (Side == side && result == GameResultEnum.WIN)
            DieStart(null);
        else if (myMovement != null)
            myMovement.StopMovement();
    }
    protected void OnUnitSpawnEvent(IBaseControl spawnedUnitBase)
    {
        if (UnitSpawnedEvent != null)
            UnitSpawnedEvent(spawnedUnitBase);
    }
    #endregion
    #region Setters

    /// <summary>
    /// Устанавливает компонет создающий визуализацию.
    /// </summary>
    /// <param name="myUnitVisual">Объект IUnitVisual для визуализации.</param>
    public void SetUnitVisual(IUnitVisual myUnitVisual)
    {
        if (myTarget != null)
            myTarget.MyUnitVisual = myUnitVisual;
    }
    /// <summary>
    /// Устанавливает главную точку активации эффекта.
    /// </summary>
    /// <param name="attackPoint">Трансформ который указывает на точку активации эффекта.</param>
    public void SetAttackPoint(Transform attackPoint)
    {
        if (myTarget == null)
            myTarget = GetComponent<ITarget>();
        if (myTarget != null)
            myTarget.AttackPoint = attackPoint;
    }
    /// <summary>
    /// Вкл/Выкл юнит.
    /// </summary>
    /// <param name="isEnabled"></param>
    public void SetEnabled(bool isEnabled)
    {
        // The AI is switched first, while the object is still active. This needs myAI to be
        // non-null.
        myAI.SetTurnedOn(isEnabled);
        gameObject.SetActive(isEnabled);
    }
    #endregion
    #region Jump

    /// <summary>
    /// Заставляет юнит совершить прыжок к точке.
    /// </summary>
    /// <param name="targetGlobalPosition">Цель к которой прыгать</param>
    /// <param name="time">Время затраченное на прыжок.</param>
    /// <param name="moveToPath">Если true то юнит подпрыгивает к ближайшей картирной точке</param>
    public void JumpTo(Vector3 targetGlobalPosition, float time = 0, bool moveToPath = false)
    {
        if (myMovement != null)
            myMovement.JumpTo(targetGlobalPosition, time, moveToPath);
    }
    #endregion

    /// <summary>
    /// Возвращает особый компонент на юните.
    /// </summary>
    /// <typeparam name="T">Тип компонента</typeparam>
    /// <returns></returns>
    public T GetEffect<T>()
    {
        return GetComponent<T>();
    }

    public void DieMotherFuckerDie()
    {
        if (myTarget != null)
            myTarget.DieMotherFuckerDie();
    }

    public void SpawnItselfStart(int side)
    {
        SpawnItselfStart(side, transform.position, false);
    }

    public Vector3 GlobalPosition
    {
        get
        {
            if (myTarget == null)
                return transform.position;

            return myTarget.GlobalPosition;
        }
    }

    public float DPS
    {
        get
        {
            float dps = 0;

            foreach (var attacker in myAttackers)
                dps += attacker.DPS;

            // The sum over all attackers; 0 without any.
            return dps;
        }
    }

    /// <summary>
    /// Explicit implementation so IBaseInfo users get the Unity gameObject.
    /// </summary>
    GameObject IBaseInfo.gameObject
    {
        get
        {
            return gameObject;
        }
    }
}
