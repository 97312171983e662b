/// <summary>
/// Kind of a Base object; PriorityGenerator picks the avoidance priority range by it.
/// </summary>
public enum ObjectType
{
  NONE,
  UNIT,
  TOWER,
  BARRACK,
  CASTLE,
  INFANTRY,
  PANZER
}
