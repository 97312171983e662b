/// <summary>
/// Side of the story screen on which the speaking character stands.
/// </summary>
public enum CHARACTER_POSITION {
  LEFT,
  RIGHT,
}
