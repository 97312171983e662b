/// <summary>
/// States reported by IUnitAI.StateChangedEvent (old state, new state).
/// </summary>
public enum AIStatesEnum
{
  SIMPLE_MOVEMENT,
  TARGET_MOVEMENT,
  ATTACKING,
  STAY,
  DISABLE
}
