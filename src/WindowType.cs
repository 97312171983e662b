/// <summary>
/// Sub-windows of the design panel reported through "window_open"; NONE is the default when no
/// window is open.
/// </summary>
public enum WindowType {
  NONE,
  ELEMENT,
  MODULE_PICK,
  UPGRADE,
}
