using UnityEngine;
using System;

/*
 * Класс описывающий визаулизацию юнита с анимациями.
 */
public class BasicMeleeVisual : UnitVisual
{
    /// <summary>
    /// Анимация юнита при стоянии.
    /// </summary>
    protected const string IDLE = "Idle";
    /// <summary>
    /// Анимация юнита при движении.
    /// </summary>
    protected const string MOVE_TRIGGER = "WalkState";
    /// <summary>
    /// Анимация 1 юнита при атаке.
    /// </summary>
    protected const string ATTACK_TRIGGER_1 = "AttackState";
    /// <summary>
    /// Анимация 2 юнита при атаке.
    /// </summary>
    protected const string ATTACK_TRIGGER_2 = "AttackState2";
    /// <summary>
    /// Анимация 3 юнита при атаке.
    /// </summary>
    protected const string ATTACK_TRIGGER_3 = "AttackState3";
    /// <summary>
    /// Анимация 4 юнита при атаке.
    /// </summary>
    protected const string ATTACK_TRIGGER_4 = "AttackState4";
    /// <summary>
    /// Анимация 1 юнита при смерти.
    /// </summary>
    protected const string DIE1_TRIGGER = "Die";
    /// <summary>
    /// Анимация 2 юнита при смерти.
    /// </summary>
    protected const string DIE2_TRIGGER = "Die2";
    /// <summary>
    /// Анимация 3 юнита при смерти.
    /// </summary>
    protected const string DIE3_TRIGGER = "Die3";
    /// <summary>
    /// Константа, которая используется, что бы настрихивать скорость атаки.
    /// </summary>
    protected const string ATTACK_SPEED = "AttackSpeed";
    /// <summary>
    /// Константа, которая используется, что бы настрихивать скорость передвижения.
    /// </summary>
    protected const string WALK_SPEED = "WalkSpeed";

    /// <summary>
    /// Цель атаки.
    /// </summary>
    public ITarget target;
    /// <summary>
    /// Событие смерти юнита, происходящие после того, как анимиация смерти была проиграна до конца.
    /// </summary>
    protected Action OnDieEndAction;

    /// <summary>
    /// Компонент задюйства анимаций.
    /// </summary>
    [SerializeField]
    protected Animator myAnimator;

    /// <summary>
    /// Начальная инициализация.
    /// </summary>
    /// <param name="stats"></param>
    public override void Init(UnitVisualStats stats)
    {
        base.Init(stats);
        // Needs an Animator on the same object. The serialized reference is overwritten here.
        myAnimator = gameObject.GetComponent<Animator>();

        myAnimator.SetFloat(WALK_SPEED, stats.WalckSpeed);
    }
    protected override void AddEvents()
    {
        base.AddEvents();
        if (MyBase != null)
            MyBase.MoveStateChanged += OnMoveStateChanged;
    }

    protected override void OnDestroy()
    {
        // Arms DieEnd so the Base is destroyed when the death animation ends. OnDieStartEvent
        // calls this method early for that reason.
        if (MyBase != null)
            OnDieEndAction = MyBase.DieEnd;
        base.OnDestroy();

        target = null;
    }
    protected override void UnSubscribe()
    {
        base.UnSubscribe();
        if (MyBase != null)
            MyBase.MoveStateChanged -= OnMoveStateChanged;
    }
    /// <summary>
    /// Функция срабатывает когда юнит меняет свое состояние движения.
    /// </summary>
    protected virtual void OnMoveStateChanged()
    {
        if (MyBase.IsMoving)
        {
            myAnimator.SetFloat(WALK_SPEED, WalkSpeed);
            myAnimator.SetTrigger(MOVE_TRIGGER);
        }
    }
    protected override void OnDieStartEvent(IBaseControl ibc)
    {
        // Unsubscribes and arms the die-end callback before the death animation starts.
        OnDestroy();
        myAnimator.SetTrigger(DIE1_TRIGGER);
    }

    protected override void OnAttackEvent(IAttacker attacker, Vector3 point, ITarget target, Action<float, float, Vector3> OnAttackConnected)
    {
        base.OnAttackEvent(attacker, point, target, OnAttackConnected);
        // One callback is queued per attack. The animation's hit events dequeue them in the same
        // FIFO order, and Dequeue on an empty queue throws.
        OnAttackConnectedQueue.Enqueue(OnAttackConnected);
        // Scales the animation to the attack delay. For example, DefaultAttackTime 1 and
        // AttackDelay 0.5 gives speed 2.
        myAnimator.SetFloat(ATTACK_SPEED, DefaultAttackTime / attacker.AttackDelay);
        this.target = target;
    }
    /// <summary>
    /// Юнит нанес урон цели, цель вычетает урон из своего HP, а затем уже проигрывает свои анимации.
    /// </summary>
    public virtual void OnAttackConnected()
    {
        if (OnAttackConnectedQueue == null)
            return;
        Action<float, float, Vector3> dequeued = OnAttackConnectedQueue.Dequeue();
        if (dequeued == null)
            return;
        // The callback is invoked with fixed arguments 0, 1 and Vector3.zero.
        dequeued(0, 1, Vector3.zero);
    }
    /// <summary>
    /// После конца проигрывания анимации атаки юнит переходит под управления AI.
    /// </summary>
    public virtual void OnAttackEnd()
    {
        if (MyBase != null)
            MyBase.WaitForAnimationEnd = false;
    }
    /// <summary>
    /// Вызывается функция если анимация смерти закончилась.
    /// </summary>
    public void DieAnimationEnd()
    {
        if (OnDieEndAction != null)
            OnDieEndAction();
        // Cleared so that a repeated animation event cannot destroy the Base twice.
        OnDieEndAction = null;
    }

}
