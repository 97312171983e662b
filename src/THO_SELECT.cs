/// <summary>
/// Which part of a tower design is selected in the design panel.
/// </summary>
public enum THO_SELECT {
  BASIS,
  MODULE,
  ELEMENT,
}
