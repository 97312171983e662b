using System;
using UnityEngine;

/// <summary>
/// Spawning component of a Base (a building that sends out units).
/// </summary>
public interface ISpawner
{
  bool IsSpawning { get; set; }
  event Action<IBaseControl> SpawnEvent;
  /// <summary>
  /// Spawns units of the given stats (null: the spawner's own) and returns them.
  /// </summary>
  GameObject[] SpawnUnit(UnitStats stats);
  void SetSide(int side);
  void Die_Uninit();
}
