/// <summary>
/// Menu panels switched through "switch_panel"; LAST_ACTIV_WINDOW means going back.
/// </summary>
public enum PANEL_TYPE {
  MISSION,
  PROTOTYPE,
  REAL_SHOP,
  MODULE_SHOP,
  UPGRADE,
  LAST_ACTIV_WINDOW,
}
