using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Button of one mission in a mission pack: its number and best stars; a click starts it.
/// </summary>
public class MissionItemViewNew : MonoBehaviour {
  [SerializeField]
  private UILabel levelLabel;

  /// <summary>
  /// One object per star; the first Stars of them are shown.
  /// </summary>
  [SerializeField]
  private List<GameObject> stars = new List<GameObject>();

  private MissionItem item;
  private MissionPanel missionPanel;

  public void Init(MissionItem item, MissionPanel missionPanel) {
    this.item = item;
    this.missionPanel = missionPanel;
    if (levelLabel != null) {
      levelLabel.text = item.Mission.Level.ToString();
    }
    for (int i = 0; i < stars.Count; i++) {
      stars[i].SetActive(i < item.Stars);
    }
  }

  /// <summary>
  /// Called by message on click.
  /// </summary>
  private void OnClick() {
    if (item != null && missionPanel != null) {
      missionPanel.StartMission(item);
    }
  }
}
