using System;
using UnityEngine;

/// <summary>
/// Attack component of a Base; BasicAI drives it through its range and readiness events.
/// </summary>
public interface IAttacker : IAttackerInfo
{
  float DPS { get; }

  /// <summary>
  /// Raised when an attack starts: attacker, hit point, target and the callback that lands the hit.
  /// </summary>
  event Action<IAttacker, Vector3, ITarget, Action<float, float, Vector3>> AttackStartEvent;
  event Action<int> IJustHaveMadenCrit;
  event Action<IAttacker, ITarget> TargetInRange;
  event Action<IAttacker> ReadyToFireEvent;
  event Action<IAttacker, ITarget> TargetGoOutOfRange;

  void Attack(ITarget target);
  bool IsInRange(ITarget target);
  /// <summary>
  /// May receive null (a collider without ITarget).
  /// </summary>
  bool CanPossiblyAttack(ITarget target);
  ITarget[] TargetsInRange();
  void Die_Uninit();
  void OnSpawnEnd();
  void SetSide(int side);
}
