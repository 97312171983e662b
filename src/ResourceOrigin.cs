/// <summary>
/// Where gold or crystals added through "add_gold_event" / "add_crystal_event" came from.
/// </summary>
public enum ResourceOrigin {
  Earned,
  Advertised,
  Purchased,
}
