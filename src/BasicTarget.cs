using System;
using UnityEngine;

/// <summary>
/// Health of a unit: takes damage while it can be attacked and raises its death once, when the
/// health runs out or the death is forced.
/// </summary>
public class BasicTarget : MonoBehaviour, ITarget
{
  [SerializeField]
  private float hp = 100;
  [SerializeField]
  private float maxHp = 100;
  [SerializeField]
  private Transform attackPoint;

  private bool enabledToAttack;
  /// <summary>
  /// Set on death; cleared when the next spawn ends, so a pooled unit dies only once per life.
  /// </summary>
  private bool isDead;

  public BasicTarget()
  {
  }

  public event Action<ITarget> DieStartEvent;
  public event Action<int, DamageType> TakeDamageEvent;
  /// <summary>
  /// Raised by targets that can evade; a basic target never does.
  /// </summary>
  public event Action IJustHaveEvaded;
  public event Action<ITarget> StateChangedEvent;

  public float HP { get { return hp; } set { hp = value; } }

  public float MaxHP { get { return maxHp; } set { maxHp = value; } }

  public ArmorType MyArmorType { get; set; }

  public int Side { get; private set; }

  public bool HasFly { get; set; }

  public IUnitVisual MyUnitVisual { get; set; }

  public Vector3 GlobalPosition { get { return transform.position; } }

  public Vector3 LocalPosition { get { return transform.localPosition; } }

  /// <summary>
  /// The visual's attack point once set, else the unit itself.
  /// </summary>
  public Transform AttackPoint
  {
    get { return attackPoint != null ? attackPoint : transform; }
    set { attackPoint = value; }
  }

  /// <summary>
  /// Every change is reported through StateChangedEvent (the visual swaps the black shield).
  /// </summary>
  public bool EnabledToAttack
  {
    get { return enabledToAttack; }
    set
    {
      if (enabledToAttack == value)
        return;
      enabledToAttack = value;
      if (StateChangedEvent != null)
        StateChangedEvent(this);
    }
  }

  /// <summary>
  /// Each (re)activation starts unattackable; the spawner zone makes the unit attackable.
  /// </summary>
  protected virtual void OnEnable()
  {
    enabledToAttack = false;
  }

  /// <summary>
  /// Takes damage from health. A target that cannot be attacked takes none, except time damage
  /// (a lifetime running out); a dead one takes none at all.
  /// </summary>
  public void TakeDamage(float damage, DamageType type)
  {
    if (isDead || damage <= 0)
      return;
    if (!enabledToAttack && type != DamageType.TIME)
      return;

    hp -= damage;
    if (TakeDamageEvent != null)
      TakeDamageEvent((int)Math.Round(damage), type);

    if (hp <= 0)
      Die();
  }

  public void DieMotherFuckerDie()
  {
    Die();
  }

  /// <summary>
  /// Called after the death has been handled: nothing reaches this target any more.
  /// </summary>
  public void Die_Uninit()
  {
    isDead = true;
  }

  /// <summary>
  /// The spawn has ended: the target is alive (or not) from now on.
  /// </summary>
  public void OnSpawnEnd(bool alive)
  {
    isDead = !alive;
  }

  public void SetSide(int side)
  {
    Side = side;
  }

  private void Die()
  {
    if (isDead)
      return;
    isDead = true;
    hp = 0;
    if (DieStartEvent != null)
      DieStartEvent(this);
  }
}
