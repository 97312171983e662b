/// <summary>
/// States reported by IUnitAI.StateChangedEvent (old state, new state).
/// </summary>
public enum AIStatesEnum
{
}
