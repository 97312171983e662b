using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mission list of the menu. Missions fill the packs in order, missionsInPack to a pack; only
/// the opened missions (the completed ones and the next) are shown, and packs without one stay
/// hidden.
/// </summary>
public class MissionPanel : PanelView {
  [SerializeField]
  private List<MissionPack> packs = new List<MissionPack>();

  [SerializeField]
  private int missionsInPack = 10;

  private void Awake() {
    Hide();
  }

  public override void Show() {
    gameObject.SetActive(true);
    Fill();
  }

  public override void Hide() {
    gameObject.SetActive(false);
  }

  public void StartMission(MissionItem item) {
    MissionManager.Link.StartMission(item.Index);
  }

  private void Fill() {
    if (MissionManager.Link == null || missionsInPack <= 0) {
      return;
    }
    List<Mission> missions = MissionManager.Link.listMission;
    int opened = MissionManager.Link.GetCountMissionComplite();
    for (int p = 0; p < packs.Count; p++) {
      bool hasOpened = false;
      for (int slot = 0; slot < missionsInPack; slot++) {
        int index = p * missionsInPack + slot;
        MissionItem item = null;
        if (index < missions.Count && index <= opened) {
          item = new MissionItem(index, missions[index], MissionManager.Link.GetMissionStars(index));
          hasOpened = true;
        }
        packs[p].Init(slot, item, this);
      }
      if (hasOpened) {
        packs[p].Show();
      }
      else {
        packs[p].Hide();
      }
    }
  }
}
