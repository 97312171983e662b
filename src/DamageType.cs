/// <summary>
/// How damage is dealt. FIX_DAMAGE and TIME skip element and shield scaling (UnitTarget).
/// </summary>
public enum DamageType
{
  NORMAL,
  FIX_DAMAGE,
  TIME
}
