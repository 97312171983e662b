using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

/// <summary>
/// Basis upgrades of a tower design. It offers the upgrades of the next level of the design's
/// basis (the level is the number of upgrades the design already has) at that level's gold cost;
/// buying one spends the gold and sends "add_upgrade_to_prototype".
/// </summary>
public class UpgradePanel : MonoBehaviour {
  /// <summary>
  /// One label per offered upgrade; the button of option i calls BuyUpgrade(i).
  /// </summary>
  [SerializeField]
  private List<UILabel> upgradeLabels = new List<UILabel>();

  [SerializeField]
  private UILabel costLabel;

  [SerializeField]
  private UILabel levelLabel;

  private Prototype prototype;
  private List<Upgrade> upgrades = new List<Upgrade>();
  private int cost;

  public void Show() {
    gameObject.SetActive(true);
  }

  public void Hide() {
    gameObject.SetActive(false);
  }

  /// <summary>
  /// A design without a basis, or a basis at its last level, offers nothing.
  /// </summary>
  public void UpdateUpgrades(Prototype prototype) {
    this.prototype = prototype;
    upgrades = new List<Upgrade>();
    cost = 0;
    int level = 0;
    if (prototype != null && prototype.MyBasis != null && MyAssetStaticManager.Link != null) {
      level = prototype.MyUpgrades != null ? prototype.MyUpgrades.Count : 0;
      upgrades = MyAssetStaticManager.GetUpgradesByLevelBasis(prototype.MyBasis, level);
      cost = MyAssetStaticManager.GetCostUpgradesByLevelBasis(prototype.MyBasis, level);
    }

    for (int i = 0; i < upgradeLabels.Count; i++) {
      bool offered = i < upgrades.Count && upgrades[i] != null;
      upgradeLabels[i].gameObject.SetActive(offered);
      if (offered) {
        upgradeLabels[i].text = Describe(upgrades[i]);
      }
    }
    if (costLabel != null) {
      costLabel.text = cost.ToString();
      costLabel.gameObject.SetActive(upgrades.Count > 0);
    }
    if (levelLabel != null) {
      levelLabel.text = ScriptLocalization.Get("basis/basis_level") + " " + (level + 1);
    }
  }

  /// <summary>
  /// Without enough gold the confirm window offers the real-money shop instead.
  /// </summary>
  public void BuyUpgrade(int index) {
    if (prototype == null || index < 0 || index >= upgrades.Count || upgrades[index] == null) {
      return;
    }
    if (InventoryHolder.Link == null || InventoryHolder.Link.Gold < cost) {
      Messenger<System.Action, string>.Broadcast("show_confirm_window", ShowRealShop, ScriptLocalization.Get("you_do_not_have_money"), MessengerMode.DONT_REQUIRE_LISTENER);
      return;
    }
    Messenger<string, float>.Broadcast("Play_sound", "buy_upgrade", 0.2f, MessengerMode.DONT_REQUIRE_LISTENER);
    // Spend amounts are added to the gold, so the cost goes negative.
    Messenger<int>.Broadcast("spend_gold_event", -cost, MessengerMode.DONT_REQUIRE_LISTENER);
    Messenger<Prototype, Upgrade>.Broadcast("add_upgrade_to_prototype", prototype, upgrades[index]);
    UpdateUpgrades(prototype);
  }

  private void ShowRealShop() {
    Messenger.Broadcast("ShowRealShop", MessengerMode.DONT_REQUIRE_LISTENER);
  }

  /// <summary>
  /// One line per bonus the upgrade gives, as a percent (0.1 shows as +10%).
  /// </summary>
  private static string Describe(Upgrade upgrade) {
    var lines = new List<string>();
    AddBonus(lines, "basis/basis_damage_title", upgrade.DamageBonus);
    AddBonus(lines, "basis/basis_atack_speed_title", upgrade.AtkSpeedBonus);
    AddBonus(lines, "basis/basis_range_title", upgrade.RangeBonus);
    return string.Join("\n", lines);
  }

  private static void AddBonus(List<string> lines, string titleTerm, float bonus) {
    if (bonus != 0) {
      lines.Add(ScriptLocalization.Get(titleTerm) + " +" + (bonus * 100).ToString("0.##") + "%");
    }
  }
}
