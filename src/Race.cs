/// <summary>
/// Race of a Base object.
/// </summary>
public enum Race
{
  NONE
}
