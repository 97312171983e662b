using System;
using UnityEngine;

/// <summary>
/// Control side of a Base, used by visuals, watchers and souls.
/// </summary>
public interface IBaseControl
{
  ITarget myTarget { get; }
  bool IsMoving { get; }
  bool WaitForAnimationEnd { set; }
  event Action<IBaseControl> DieStartEvent;
  event Action MoveStateChanged;
  /// <summary>
  /// Called when the death visual has finished.
  /// </summary>
  void DieEnd();
  void SetUnitVisual(IUnitVisual myUnitVisual);
  void SetAttackPoint(Transform attackPoint);
}
