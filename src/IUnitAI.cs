using System;

/// <summary>
/// AI of a Base; BasicAI implements it.
/// </summary>
public interface IUnitAI
{
  bool IsWaitingForAnimationEnd { get; set; }
  float RangeOfView { set; }
  event Action<AIStatesEnum, AIStatesEnum> StateChangedEvent;
  void SetComponent(ITarget myTarget, IMovement myMovement, IAttacker[] myAttackers, ISpawner mySpawner, float rangeOfView);
  void SetSide(int side);
  void SetTurnedOn(bool turned);
  void OnSpawnEnd();
  void Die_Uninit();
}
