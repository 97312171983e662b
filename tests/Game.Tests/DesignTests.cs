/*
 * Drives the design menu through Host.Execute, whose text commands (click, show, call) return text
 * that the tests search. StartWith hands over gold, modules and elements through Messenger
 * broadcasts after Host.Start and then opens design 1. Restart resets the engine and starts the
 * host again, so a value still shown afterwards has been kept. Fit picks inventory cells by their
 * 1-based place in the current list.
 */
using UnityEngine;
using Xunit;

/// <summary>Tower designs through the host's menu: overview and basis upgrades, module slots
/// and elements, the module interaction window, each change kept over a restart.</summary>
[Collection("Host")]
public class DesignTests {
  /// <summary>
  /// xUnit makes a new instance per test, so every test starts from this reset.
  /// </summary>
  public DesignTests() {
    TestHost.Fresh("design-tests-");
  }

  /// <summary>A returning player (gifts taken) with gold, modules and elements, handed over by the
  /// game's own events as the shop and the gifts do; then the design panel of design 1 is opened.</summary>
  private static void StartWith(int gold, string[] modules, params string[] elements) {
    // Written before Host.Start, so it is already in place when the menu starts.
    PlayerPrefs.SetInt("level_gift_gotten", 0);
    Host.Start();
    // Zero gold sends no event, so the balance stays as the host started it.
    if (gold > 0) {
      Messenger<int, ResourceOrigin>.Broadcast("add_gold_event", gold, ResourceOrigin.Earned);
    }
    foreach (string m in modules) {
      Messenger<ModulePrototype>.Broadcast("add_module_prototype", Resources.Load<ModulePrototype>("Modules/" + m));
    }
    foreach (string e in elements) {
      Messenger<Element>.Broadcast("add_element_to_inventory", Resources.Load<Element>("Elements/" + e));
    }
    // Tests start inside design 1's panel; Restart, by contrast, stops at the design list.
    Host.Execute("click DesignsButton");
    Host.Execute("click Design1");
  }

  private static void Restart() {
    Engine.Reset();
    Host.Start();
    Host.Execute("click DesignsButton");
  }

  private static string Gold() {
    // Returns the show output, not the bare number, so callers look for the quoted value, such as
    // "400".
    return Host.Execute("show StatusPanel/GoldLabel");
  }

  /// <summary>Fits the n-th inventory cell (as listed now) into the slot.</summary>
  private static void Fit(string slot, int cell) {
    Host.Execute("click " + slot);
    // The click must answer "clicked", so a cell number beyond the list fails here.
    Assert.StartsWith("clicked", Host.Execute("click ModuleInventoryItem(Clone)#" + cell));
  }

  /// <summary>
  /// Design 3 is locked: its lock icon shows and clicking it opens no configure panel. Buying
  /// design 2's first upgrade costs 100, so 500 leaves 400, and the next level costs 200. After
  /// Restart the gold and the level remain, and the upgrade sits on prototypes[1], design 1 being
  /// prototypes[0].
  /// </summary>
  [Fact]
  public void OverviewBlocksEmptyDesigns_UpgradeSpendsGoldAndIsKept() {
    StartWith(500, new string[0]);
    Host.Execute("call PrototypeConfigure ClosePrototypeConfigure");
    string overview = Host.Execute("show PrototypePanel");
    Assert.Contains("TitleLabel: \"Gatling tower\"", overview);
    Assert.Contains("TitleLabel: \"Laser tower\"", overview);
    Assert.DoesNotContain("Design3\n    Glow1", overview);
    Assert.Contains("BaseSprite [stw_lock_icon]", Host.Execute("show Design3"));
    Host.Execute("click Design3");
    Assert.StartsWith("error", Host.Execute("show PrototypeConfigure"));

    Host.Execute("click Design2");
    string upgrades = Host.Execute("show UpgradePanel");
    Assert.Contains("Upgrade1: \"Damage +10%\"", upgrades);
    Assert.Contains("CostLabel: \"100\"", upgrades);
    Assert.Contains("LevelLabel: \"Level 1\"", upgrades);
    Host.Execute("call UpgradePanel BuyUpgrade 0");
    Assert.Contains("\"400\"", Gold());
    upgrades = Host.Execute("show UpgradePanel");
    Assert.Contains("LevelLabel: \"Level 2\"", upgrades);
    Assert.Contains("CostLabel: \"200\"", upgrades);

    Restart();
    Assert.Contains("\"400\"", Gold());
    Host.Execute("click Design2");
    Assert.Contains("LevelLabel: \"Level 2\"", Host.Execute("show UpgradePanel"));
    Assert.Single(DataHolder.Link.prototypes[1].MyUpgrades);
    Assert.Empty(DataHolder.Link.prototypes[0].MyUpgrades);
  }

  /// <summary>
  /// With 50 gold, both the upgrade and the module level-up open the not-enough-gold window and
  /// leave the gold, the upgrades and the module's level 1 unchanged; the level-up button is
  /// already drawn inactive.
  /// </summary>
  [Fact]
  public void UpgradeOrModuleLevelUpWithoutEnoughGold_OffersTheShopAndChangesNothing() {
    StartWith(50, new[] { "DamageUp_1" });
    Host.Execute("call UpgradePanel BuyUpgrade 1");
    Assert.Contains("Not enough gold", Host.Execute("show ConfirmWindow"));
    Assert.Contains("\"50\"", Gold());
    Assert.Empty(DataHolder.Link.prototypes[0].MyUpgrades);

    Host.Execute("call ConfirmWindow CancelClick");
    Fit("Slot1", 1);
    Assert.Contains("LevelUpButton [button_inactive]", Host.Execute("show ModulePanel"));
    Host.Execute("call ModulePanel LevelUpButtonClick");
    Assert.Contains("Not enough gold", Host.Execute("show ConfirmWindow"));
    Assert.Contains("\"50\"", Gold());
    Assert.Equal(1, DataHolder.Link.prototypes[0].MyModes[0].level);
  }

  /// <summary>
  /// Levelling DamageUp from 4 costs 400, so 1000 leaves 600, and at level 5 the level-up button is
  /// gone. Clearing Slot2 returns AttackSpeedUp to the grid. Five modules minus the two still
  /// fitted leaves 3 in the inventory after Restart, and the slots show DamageUp, empty and
  /// RangeUp.
  /// </summary>
  [Fact]
  public void ModulesFittedLevelledAndCleared_InventorySorted_KeptOverRestart() {
    StartWith(1000, new[] { "RangeUp_1", "CriticalStrike_1", "DamageUp_1", "DamageUp_4", "AttackSpeedUp_1" });
    Host.Execute("click Slot1");
    string cells = Host.Execute("show InventoryGrid");
    // Start gifts before mission-1 gifts, then by name, then the higher level first.
    Assert.True(cells.IndexOf("[AttackSpeedUp]") < cells.IndexOf("[DamageUp]")
                && cells.IndexOf("LevelLabel: \"4\"") < cells.IndexOf("LevelLabel: \"1\"", cells.IndexOf("[DamageUp]"))
                && cells.IndexOf("[RangeUp]") < cells.IndexOf("[CriticalStrike]"), cells);
    Assert.DoesNotContain("mod_out", cells);

    Fit("Slot1", 2); // DamageUp 4
    Assert.Contains("mod_out", Host.Execute("show InventoryGrid"));
    Assert.Contains("CostLevelUpLabel: \"400\"", Host.Execute("show ModulePanel"));
    Host.Execute("call ModulePanel LevelUpButtonClick");
    Assert.Contains("\"600\"", Gold());
    string panel = Host.Execute("show ModulePanel");
    Assert.Contains("LevelLabel: \"Level 5\"", panel);
    Assert.DoesNotContain("LevelUpButton", panel);

    Fit("Slot2", 1); // AttackSpeedUp 1
    Host.Execute("call ModulePanel ClearModClick");
    Assert.Contains("[mod_empty]", Host.Execute("show Slot2"));
    Assert.Contains("[AttackSpeedUp]", Host.Execute("show InventoryGrid"));
    Fit("Slot3", 3); // RangeUp 1

    Restart();
    string design = Host.Execute("show Design1");
    Assert.Contains("Module1\n    ModeSprite [DamageUp]", design);
    Assert.Contains("Module2\n    ModeSprite [mod_empty]", design);
    Assert.Contains("Module3\n    ModeSprite [RangeUp]", design);
    Assert.Equal(5, DataHolder.Link.prototypes[0].MyModes[0].level);
    Assert.Equal(3, InventoryHolder.Link.inventoryModule.Count);
  }

  /// <summary>
  /// Choosing Fire takes it from the inventory (count 0) and changes the shown factors for elements
  /// 3 and 4 from 100% to 50% and 150%. Air, not owned, and Fire, already set, are refused.
  /// Choosing Water then returns Fire and takes Water; after Restart design 1 glows water while
  /// design 2 has none.
  /// </summary>
  [Fact]
  public void ElementSwapReturnsTheOldOne_RefusedSwapsChangeNothing() {
    StartWith(0, new string[0], "Fire", "Water");
    Host.Execute("call PrototypeConfigure OnElementClick");
    string view = Host.Execute("show SelectElementView");
    Assert.Contains("FireLabelCount: \"1x\"", view);
    Assert.Contains("AirLabelCount: \"0x\"", view);
    Assert.Contains("DamageFactor3: \"100%\"", view);

    Host.Execute("call PrototypeConfigure SetElement Elements/Fire");
    view = Host.Execute("show SelectElementView");
    Assert.Contains("DamageFactor3: \"50%\"", view);
    Assert.Contains("DamageFactor4: \"150%\"", view);
    Assert.Contains("FireBorder [tuw_element_active_frame]", view);
    Assert.Equal(0, InventoryHolder.Link.GetElementCountByType(ElementType.Fire));

    // Refused: not owned, and the design's own element.
    Host.Execute("call PrototypeConfigure SetElement Elements/Air");
    Host.Execute("call PrototypeConfigure SetElement Elements/Fire");
    Assert.Equal(ElementType.Fire, DataHolder.Link.prototypes[0].MyElement.EType);

    Host.Execute("call PrototypeConfigure SetElement Elements/Water");
    Assert.Equal(1, InventoryHolder.Link.GetElementCountByType(ElementType.Fire));
    Assert.Equal(0, InventoryHolder.Link.GetElementCountByType(ElementType.Water));

    Restart();
    Assert.Contains("Glow1 [stw_left_up_glow_water]", Host.Execute("show Design1"));
    Assert.Contains("Glow1 [stw_left_up_glow_none]", Host.Execute("show Design2"));
    Assert.Equal(1, InventoryHolder.Link.GetElementCountByType(ElementType.Fire));
  }

  /// <summary>
  /// InfoClick opens nothing with no slot or an empty slot chosen, though with a slot chosen the
  /// call itself succeeds. With Slot1 selected, the other two slots are framed positive and
  /// negative, and the window lists the set's lines.
  /// </summary>
  [Fact]
  public void InfoShowsTheSetsLines_AndTheOtherSlotsShowTheCombinations() {
    StartWith(0, new[] { "CriticalStrike_2", "DamageUp_1", "CriticalStrike_1" });
    // No slot chosen yet: nothing to show.
    Host.Execute("call PrototypeConfigure InfoClick");
    Assert.StartsWith("error", Host.Execute("show ModuleInteractionWindow"));
    // An empty slot chosen: nothing to show either.
    Host.Execute("click Slot1");
    Assert.StartsWith("called", Host.Execute("call PrototypeConfigure InfoClick"));
    Assert.StartsWith("error", Host.Execute("show ModuleInteractionWindow"));

    Fit("Slot1", 2); // CriticalStrike 2
    Fit("Slot2", 1); // DamageUp 1
    Fit("Slot3", 1); // CriticalStrike 1
    Host.Execute("click Slot1");
    Assert.Contains("[positive_mod_frame]", Host.Execute("show Slot2"));
    Assert.Contains("[negative_mod_frame]", Host.Execute("show Slot3"));

    Host.Execute("call PrototypeConfigure InfoClick");
    string window = Host.Execute("show ModuleInteractionWindow");
    Assert.Contains("DescritpionLabel: \"[55ff55]Critical strike\"", window);
    Assert.Contains("Bg1 [DamageUp]", window);
    Assert.Contains("Bg1 [CriticalStrike]", window);
    Assert.Contains("Count1: \"[55ff55]+", window);
    // AddOnCost is shown inverted: a positive cost is red.
    Assert.Contains("Cost: [ff5555]", window);
    Assert.Contains("CountLabel: \"x2\"", window);
  }

  /// <summary>
  /// Fit clicks Slot1 first, so that slot is chosen and InfoClick has a filled slot to describe.
  /// </summary>
  [Fact]
  public void AChanceShowsAsAPercent() {
    StartWith(0, new[] { "StunOnHit_1" });
    Fit("Slot1", 1);
    Host.Execute("call PrototypeConfigure InfoClick");
    Assert.Contains("DescritpionLabel: \"Stun chance: [55ff55]10%\"", Host.Execute("show ModuleInteractionWindow"));
  }
}
