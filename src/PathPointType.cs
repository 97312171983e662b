/// <summary>
/// Kind of a PathPoint.
/// </summary>
public enum PathPointType
{
  StandardWay
}
