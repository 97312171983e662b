/// <summary>
/// Elements of towers, shields and units. The integer values index per-element lists
/// (Element.DamageK, SelectElementView's sprites), so None must stay 0 and the others 1 to 4.
/// </summary>
public enum ElementType
{
  None = 0,
  Air = 1,
  Fire = 2,
  Water = 3,
  Earth = 4
}
