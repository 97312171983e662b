/// <summary>
/// Read side of an attacker (tower panel, modules).
/// </summary>
public interface IAttackerInfo
{
  float Damage { get; set; }
  float AttackSpeed { get; set; }
  float MaxRange { get; }
  float AOERange { get; }
  /// <summary>
  /// Seconds between attacks.
  /// </summary>
  float AttackDelay { get; }
}
