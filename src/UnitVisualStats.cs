/// <summary>
/// Values a unit's visual is set up with.
/// </summary>
public class UnitVisualStats
{
  /// <summary>
  /// Speed of the walk animation.
  /// </summary>
  public float WalckSpeed = 1;
}
