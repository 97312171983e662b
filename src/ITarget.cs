using System;
using UnityEngine;

/// <summary>
/// Something that can be attacked: health, side, position and the events of damage and death.
/// </summary>
public interface ITarget
{
  float HP { get; }
  float MaxHP { get; }
  int Side { get; }
  Vector3 GlobalPosition { get; }
  Vector3 LocalPosition { get; }
  /// <summary>
  /// Point where hits and effects land (and a carried soul follows).
  /// </summary>
  Transform AttackPoint { get; set; }
  bool HasFly { set; }
  /// <summary>
  /// False while the target cannot be attacked; every change raises StateChangedEvent.
  /// </summary>
  bool EnabledToAttack { get; set; }
  IUnitVisual MyUnitVisual { set; }

  event Action<ITarget> DieStartEvent;
  event Action<int, DamageType> TakeDamageEvent;
  event Action IJustHaveEvaded;
  event Action<ITarget> StateChangedEvent;

  void TakeDamage(float damage, DamageType type);
  /// <summary>
  /// Forced death, whatever the health left.
  /// </summary>
  void DieMotherFuckerDie();
  void Die_Uninit();
  void OnSpawnEnd(bool alive);
  void SetSide(int side);
}
