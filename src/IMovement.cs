using System;
using UnityEngine;

/// <summary>
/// Movement component of a Base: follows a Path, chases a target, jumps and stops.
/// </summary>
public interface IMovement
{
  Vector3 Direction { get; }
  bool HasFly { set; }
  bool IsMoving { get; }
  float MoveSpeed { get; set; }
  /// <summary>
  /// True once the unit heads for the exit instead of the core.
  /// </summary>
  bool MoveToExit { get; set; }
  ObjectType ObjectType { set; }
  /// <summary>
  /// Gives the path and starts following it.
  /// </summary>
  Path SetPath { set; }

  /// <summary>
  /// Raised when the unit starts or stops moving.
  /// </summary>
  event Action MoveStateChanged;

  /// <summary>
  /// Follows the path (null keeps the current one) toward the core, or the exit with MoveToExit.
  /// </summary>
  void FollowPath(Path path);
  void MoveToTarget(ITarget target);
  void JumpTo(Vector3 targetGlobalPosition, float time, bool moveToPath);
  void StopMovement();
  void Die_Uninit();
}
