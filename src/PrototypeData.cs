using System.Collections.Generic;

/// <summary>
/// Old XML form of a tower design: assets are kept by name (modules as "SpriteName_level", as in
/// the inventory) and the element by its type. MyBasis is null for a locked slot.
/// </summary>
public class PrototypeData {
  public string MyBasis;
  public ElementType MyElement;
  public List<string> MyModes = new List<string>();
  public List<string> MyUpgrades = new List<string>();
}
