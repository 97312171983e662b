/// <summary>
/// Armour of a unit, from its UnitStats.
/// </summary>
public enum ArmorType
{
  NORMAL
}
