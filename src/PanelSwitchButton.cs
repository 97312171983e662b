using UnityEngine;

/// <summary>
/// A menu navigation button (designs, module shop, real shop): a click asks MainMenuController
/// for its panel through "switch_panel", so the panel history is kept.
/// </summary>
public class PanelSwitchButton : MonoBehaviour {
  [SerializeField]
  private PANEL_TYPE panel = PANEL_TYPE.MISSION;

  /// <summary>
  /// Called by message on click.
  /// </summary>
  private void OnClick() {
    Messenger<PANEL_TYPE>.Broadcast("switch_panel", panel, MessengerMode.DONT_REQUIRE_LISTENER);
  }
}
