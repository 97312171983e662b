using System;
using UnityEngine;

/*
 * базовый класс управляющий юнитов.
 * обработка собятий , приказы в зависимости от конкретного юнита
 */
public class BasicAI : MonoBehaviour, IUnitAI
{
    #region StateOfAI

    /// <summary>
    /// Состояние АИ
    /// </summary>
    [SerializeField]
    private StateOfAI _state;
    /// <summary>
    /// All state changes go through this property. DISABLE blocks every reaction handler.
    /// </summary>
    private StateOfAI state
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;
        }
    }
    private enum StateOfAI
    {
        SIMPLE_MOVEMENT,
        TARGET_MOVEMENT,
        ATTACKING,
        STAY,
        DISABLE
    }
    #endregion

    /// <summary>
    /// Событие срабатывающее когда юнит умрет.
    /// </summary>
    public event Action DieStartEvent;
    /// <summary>
    /// Сторона юнита.
    /// </summary>
    public int Side { get; private set; }

    /// <summary>
    /// Включен ли AI.
    /// </summary>
    public bool Enabled
    {
        get { return enabled; }
    }

    /// <summary>
    /// Нужен пока, для совместимости.
    /// </summary>
    public bool IsWaitingForAnimationEnd { get; set; }
    public float RangeOfView
    {
        get { return rangeOfView; }
        set { rangeOfView = value; }
    }

    /// <summary>
    /// Событие вызывающее переключение между состояниями
    /// </summary>
    public event Action<AIStatesEnum, AIStatesEnum> StateChangedEvent;

    //target - это определенный юнит в радиусе видимости\\
    private ITarget currTarget;
    //...мой таргет?\\
    private ITarget myTarget;
    //передвижения юнита для атаки\\
    private IMovement myMovement;
    //атаки юнита\\
    private IAttacker[] myAttackers;
    //спавнер\\
    private ISpawner mySpawner;
    /// <summary>
    /// Радиус видимости юнита.
    /// </summary>
    private float rangeOfView;

    /// <summary>
    /// Устанавливает компоненты нужные для обработки событий.
    /// </summary>
    /// <param name="myTarget">Target компонента.</param>
    /// <param name="myMovement">Movement компонента.</param>
    /// <param name="myAttackers">Attacker компонента.</param>
    /// <param name="mySpawner">Spawner компонента.</param>
    public void SetComponent(ITarget myTarget, IMovement myMovement, IAttacker[] myAttackers, ISpawner mySpawner, float rangeOfView)
    {
        this.myTarget = myTarget;
        this.myMovement = myMovement;
        this.myAttackers = myAttackers;
        this.mySpawner = mySpawner;
        this.rangeOfView = rangeOfView;

        if (myAttackers != null && myAttackers.Length > 0)
        {
            //для каждой системы атаки подписывает функции на ответную реакцию.
            for (int i = 0; i < myAttackers.Length; ++i)
            {
                // Attacker events drive the AI. Each subscription is removed in OnDestroy.
                myAttackers[i].TargetInRange += WhenICanAttackTarget;
                myAttackers[i].ReadyToFireEvent += WhenMyAttackerReadyToAttack;
                myAttackers[i].TargetGoOutOfRange += SomeoneLeaveAttackRange;

            }
        }
        // A range of 0 adds no trigger, so OnTriggerEnter never fires and targets come only from
        // attacker range events.
        if (rangeOfView != 0)
        {
            CapsuleCollider trigger = gameObject.AddComponent<CapsuleCollider>();
            //Радиус видемости троггера = сфере видимости. Высота - величина достаточная для захвата всех объектов вокруг в 9 сетках. 
            //Радиус и высота нужны для того что бы получать точные данные об целях юнита перед спавном, до запуска OnTrigger.
            trigger.isTrigger = true;
            trigger.center = Vector3.zero;
            trigger.radius = rangeOfView;
            // The height never goes below 400. A range of 50 gives 400, and a range of 150 gives
            // 600.
            if (rangeOfView * 4 > 400f)
                trigger.height = rangeOfView * 4;
            else
                trigger.height = 400f;
        }
        // Starts disabled. Nothing reacts until SetTurnedOn(true) is called, which SpawnEnd does.
        state = StateOfAI.DISABLE;
    }
    /// <summary>
    /// Собятие при выходе цели из радуиса атаки.
    /// </summary>
    /// <param name="attacker"> IAttacker.</param>
    /// <param name="target">ITarget.</param>
    private void SomeoneLeaveAttackRange(IAttacker attacker, ITarget target)
    {
        // A current target leaving attack range is handled like its death, which triggers
        // retargeting.
        if (currTarget == target)
            CurrTargetDie(currTarget);
    }
    /// <summary>
    /// Сказать что мы готовы атаковать.
    /// </summary>
    /// <param name="attacker">IAttacker.</param>
    private void WhenMyAttackerReadyToAttack(IAttacker attacker)
    {
        switch (state)
        {
            case StateOfAI.ATTACKING:
                // Fires on readiness only while attacking, and only if the current target is still
                // in range.
                if (attacker.IsInRange(currTarget))
                    attacker.Attack(currTarget);
                break;
        }
    }

    /// <summary>
    /// Событие Unity.
    /// </summary>
    private void OnDestroy()
    {
        // The held target outlives this component, so its death must not call back here.
        if (currTarget != null)
            currTarget.DieStartEvent -= CurrTargetDie;
        if (myAttackers != null && myAttackers.Length > 0)
        {
            for (int i = 0; i < myAttackers.Length; ++i)
            {
                myAttackers[i].TargetInRange -= WhenICanAttackTarget;
                myAttackers[i].ReadyToFireEvent -= WhenMyAttackerReadyToAttack;
                myAttackers[i].TargetGoOutOfRange -= SomeoneLeaveAttackRange;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {

    }

    /// <summary>
    /// Событие Unity.
    /// Задача функции подставить выбрать нужную нам цель, что бы дальше работала логика по нападению.
    /// </summary>
    /// <param name="other"> Цель наезда.</param>
    private void OnTriggerEnter(Collider other)
    {
        switch (state)
        {
            case StateOfAI.SIMPLE_MOVEMENT:
			case StateOfAI.STAY:
                // Trigger colliders, such as other units' vision capsules, are skipped, and so are
                // new targets while one is already held.
                if (currTarget == null && !other.isTrigger)
                {
                    // This may be null for colliders without ITarget. CanPossiblyAttack receives
                    // it as is.
                    ITarget newTarget = other.GetComponent<ITarget>();
                    IAttacker attackerOfNewTarget = null;
                    if (myAttackers != null && myAttackers.Length > 0)
                        foreach (IAttacker attack in myAttackers)
                            if (attack.CanPossiblyAttack(newTarget))
                            {
                                attackerOfNewTarget = attack;
                                break;
                            }

                    if (attackerOfNewTarget != null)
                    {
                        currTarget = newTarget;
                        // Subscribes to the target's death so that retargeting happens. Every
                        // assignment of currTarget pairs with this.
                        currTarget.DieStartEvent += CurrTargetDie;
                        if (myMovement != null)
                        {
                            // Without movement the target is kept but the state is unchanged.
                            // Attacking then starts from TargetInRange.
                            state = StateOfAI.TARGET_MOVEMENT;
                            myMovement.MoveToTarget(currTarget);
                        }
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Событие срабатывающее когда мы можем атаковать цель.
    /// </summary>
    /// <param name="attacker"> который может атаковать нашу цель.</param>
    /// <param name="target"> текущая цель.</param>
    private void WhenICanAttackTarget(IAttacker attacker, ITarget target)
    {
        switch (state)
        {
            case StateOfAI.TARGET_MOVEMENT:
            case StateOfAI.SIMPLE_MOVEMENT:
            case StateOfAI.STAY:
                // Another attacker's target is adopted only when none is held. Otherwise only the
                // current target switches the AI to attacking.
                if (currTarget == null)
                {
                    currTarget = target;
                    currTarget.DieStartEvent += CurrTargetDie;
                }
                if (currTarget == target)
                {
                    state = StateOfAI.ATTACKING;
                    if (myMovement != null)
                        myMovement.StopMovement();
                    attacker.Attack(currTarget);
                }
                break;
        }
    }
    /// <summary>
    /// Событие вызывается при смерти текущей цели.
    /// Для этого юнит выбирает следущую цель.
    /// </summary>
    /// <param name="target">Текущая цель</param>
    private void CurrTargetDie(ITarget target)
    {
        if (currTarget != null)
            currTarget.DieStartEvent -= CurrTargetDie;
        // Cleared before the DISABLE check, so a disabled AI holds no target.
        currTarget = null;
		if (state == StateOfAI.DISABLE)
			return;

        ITarget[] targets = null;
        IAttacker targetsAttack = null;
        // The first attacker reporting targets wins, and its first target is taken.
        foreach (var attack in myAttackers)
        {
            targets = attack.TargetsInRange();
            if (targets != null && targets.Length > 0)
            {
                targetsAttack = attack;
                break;
            }
        }

        if (targets != null && targets.Length > 0)
        {
            state = StateOfAI.ATTACKING;
            currTarget = targets[0];
            currTarget.DieStartEvent += CurrTargetDie;
            targetsAttack.Attack(currTarget);
        }
        else
        {
            currTarget = GetNearestEnemyInRange(rangeOfView);
            if (currTarget == null)
            {
                if (myMovement != null)
                    state = StateOfAI.SIMPLE_MOVEMENT;
                else
                    state = StateOfAI.STAY;
            }
            else
            {
                currTarget.DieStartEvent += CurrTargetDie;
                if (myMovement != null)
                {
                    state = StateOfAI.TARGET_MOVEMENT;
                    myMovement.MoveToTarget(currTarget);
                }
                else
                    state = StateOfAI.STAY;
            }
        }
    }
    /// <summary>
    /// Возвращает ближайшего врага в радиусе видимости.
    /// </summary>
    /// <param name="range">Радиус видимости.</param>
    /// <returns></returns>
    private ITarget GetNearestEnemyInRange(float range)
    {
        ITarget nearestTarget = null;
        // Layer mask 512 is the bit for layer 9. The radius is scaled by lossyScale.x, but the
        // distances below use unscaled local positions.
        Collider[] colliders = Physics.OverlapSphere(transform.position, range * transform.lossyScale.x, 512, QueryTriggerInteraction.Ignore);
        if (colliders != null)
        {
            // Starting at range + 1 accepts any first hit. After that, r shrinks to the nearest
            // distance found.
            float r = range + 1;
            for (int i = 0; i < colliders.Length; ++i)
            {
                ITarget otherTarget = colliders[i].GetComponent<ITarget>();
                if (otherTarget != null && otherTarget.Side != Side && otherTarget.HP > 0 && !colliders[i].isTrigger)
                {
                    if (r * r > (otherTarget.LocalPosition - transform.localPosition).sqrMagnitude)
                    {
                        r = (otherTarget.LocalPosition - transform.localPosition).magnitude;
                        nearestTarget = otherTarget;
                    }
                }
            }
        }
        return nearestTarget;
    }
    /// <summary>
    /// Функция срабатывает когда юнит умирает.
    /// </summary>
    public void Die_Uninit()
    {
        SetTurnedOn(false);
    }
    #region Setters

    public void SetSide(int side)
    {
        Side = side;
    }

    public void SetTurnedOn(bool turned)
    {
        // Toggling enabled also stops Unity callbacks on this component. Trigger messages still
        // reach disabled MonoBehaviours, which is why state is gated to DISABLE.
        enabled = turned;
        if (enabled)
        {
            if (myMovement != null)
                state = StateOfAI.SIMPLE_MOVEMENT;
            else
                state = StateOfAI.STAY;

            if (mySpawner != null)
                mySpawner.IsSpawning = true;
        }
        else
        {
            state = StateOfAI.DISABLE;
            // Unsubscribes from the target's death and drops it, so a later switch-on picks a
            // target anew.
            if (currTarget != null)
                currTarget.DieStartEvent -= CurrTargetDie;
            currTarget = null;
            if (myMovement != null)
                myMovement.StopMovement();
            if (mySpawner != null)
                mySpawner.IsSpawning = false;
        }
    }

    public void OnSpawnEnd()
    {
    }
    #endregion
}
