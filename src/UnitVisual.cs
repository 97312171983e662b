using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base of a unit's visual: finds its Base, follows its spawn, attack, damage and death events,
/// keeps the health bar and flashes the model when hit. Subclasses override what they show.
/// </summary>
public class UnitVisual : MonoBehaviour, IUnitVisual
{
  /// <summary>
  /// How long the model shows the hit material.
  /// </summary>
  protected const float HitFlashTime = 0.1f;

  [SerializeField]
  private HPBarController hpBar;
  [SerializeField]
  private GameObject currentModel;
  [SerializeField]
  private Transform attackPoint;
  [SerializeField]
  private float walkSpeed = 1;
  [SerializeField]
  private float defaultAttackTime = 1;

  /// <summary>
  /// Renderers of the model (effects emit from the first).
  /// </summary>
  public List<MeshRenderer> MeshRendererList = new List<MeshRenderer>();

  /// <summary>
  /// Hit callbacks of the attacks started, in order; the animation's hit events take them out.
  /// </summary>
  protected Queue<Action<float, float, Vector3>> OnAttackConnectedQueue = new Queue<Action<float, float, Vector3>>();

  private Tweener hitFlash;
  private bool subscribed;

  /// <summary>
  /// The unit this visual shows (found in the parents when not set).
  /// </summary>
  public IBaseControl MyBase { get; set; }

  public HPBarController HpBar { get { return hpBar; } set { hpBar = value; } }

  public GameObject CurrentModel { get { return currentModel; } set { currentModel = value; } }

  /// <summary>
  /// Where hits land; the visual itself when not set.
  /// </summary>
  public Transform AttackPoint { get { return attackPoint != null ? attackPoint : transform; } }

  public float WalkSpeed { get { return walkSpeed; } }

  /// <summary>
  /// Length of the attack animation at speed 1.
  /// </summary>
  public float DefaultAttackTime { get { return defaultAttackTime; } }

  public virtual void Init(UnitVisualStats stats)
  {
    walkSpeed = stats.WalckSpeed;
  }

  /// <summary>
  /// Shows a buff on the unit; the base visual shows none.
  /// </summary>
  public virtual void AddEffect(Buff buff)
  {
  }

  /// <summary>
  /// Links to the Base once its components are set up (Start runs after every Awake).
  /// </summary>
  protected virtual void Start()
  {
    OnLoad();
    if (MyBase != null && !subscribed)
    {
      AddEvents();
      subscribed = true;
    }
  }

  /// <summary>
  /// Finds the Base among the parents and hands it this visual and its attack point.
  /// </summary>
  protected virtual void OnLoad()
  {
    if (MyBase == null)
    {
      Transform t = transform.parent;
      while (t != null && MyBase == null)
      {
        MyBase = t.GetComponent<IBaseControl>();
        t = t.parent;
      }
    }
    if (MyBase == null)
      return;

    MyBase.SetUnitVisual(this);
    MyBase.SetAttackPoint(AttackPoint);
    if (HpBar != null)
      HpBar.Value = 1;
  }

  protected virtual void AddEvents()
  {
    MyBase.DieStartEvent += OnDieStartEvent;
    Base b = MyBase as Base;
    if (b != null)
    {
      b.SpawnStartEvent += OnSpawnStartEvent;
      b.BaseAttackStartEvent += OnAttackEvent;
      b.TakeDamageEvent += OnTakeDamage;
    }
  }

  protected virtual void UnSubscribe()
  {
    MyBase.DieStartEvent -= OnDieStartEvent;
    Base b = MyBase as Base;
    if (b != null)
    {
      b.SpawnStartEvent -= OnSpawnStartEvent;
      b.BaseAttackStartEvent -= OnAttackEvent;
      b.TakeDamageEvent -= OnTakeDamage;
    }
  }

  /// <summary>
  /// Unsubscribes once; calling it again does nothing.
  /// </summary>
  protected virtual void OnDestroy()
  {
    if (!subscribed)
      return;
    subscribed = false;
    UnSubscribe();
  }

  /// <summary>
  /// The base visual has no death animation: the unit ends at once.
  /// </summary>
  protected virtual void OnDieStartEvent(IBaseControl ibc)
  {
    CompleteAllTween();
    if (MyBase != null)
      MyBase.DieEnd();
  }

  /// <summary>
  /// A new life starts with a full health bar and no hits pending.
  /// </summary>
  protected virtual void OnSpawnStartEvent()
  {
    CompleteAllTween();
    OnAttackConnectedQueue.Clear();
    if (HpBar != null)
      HpBar.Value = 1;
  }

  protected virtual void OnAttackEvent(IAttacker attacker, Vector3 point, ITarget target, Action<float, float, Vector3> OnAttackConnected)
  {
  }

  /// <summary>
  /// Shows the health left and flashes the model.
  /// </summary>
  public void OnTakeDamage(int damage, DamageType type)
  {
    if (HpBar != null && MyBase != null && MyBase.myTarget != null && MyBase.myTarget.MaxHP > 0)
      HpBar.Value = MyBase.myTarget.HP / MyBase.myTarget.MaxHP;

    CompleteAllTween();
    SetMaterialToWhite();
    hitFlash = DOTween.To(x => { }, 0f, 1f, HitFlashTime).OnComplete(RestoreMaterials);
  }

  protected virtual void RestoreMaterials()
  {
  }

  protected virtual void SetMaterialToWhite()
  {
  }

  /// <summary>
  /// Finishes a running hit flash at once, restoring the materials.
  /// </summary>
  public void CompleteAllTween()
  {
    if (hitFlash != null && !hitFlash.IsComplete())
      hitFlash.Complete();
    hitFlash = null;
  }
}
