/*
 * Plays the menu as a player would, with the host's show, click, call and wait commands: first and
 * later starts, the save, panel navigation, mission gifts and story dialogs, the mission list and
 * the loading view. Each test seeds PlayerPrefs keys as an earlier run would have left them,
 * starts, and searches screen dumps whose lines are indented by depth. Restart starts the game
 * again, and the asserts after it rest on what the earlier run saved. ClickThroughGifts is the
 * common way past the gift panel.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestHost;

/// <summary>The menu through the host: start and save, panel navigation, gifts and
/// story, missions, the loading view.</summary>
[Collection("Host")]
public class MenuTests {
  public MenuTests() {
    TestHost.Fresh("menu-tests-");
  }

  /// <summary>Clicks through the gift panel until it closes or the first level loads; returns every
  /// screen shown, the first included.</summary>
  private static string ClickThroughGifts() {
    // Stops when show GiftPanel answers with an error, meaning no gift panel is up, or when show
    // LoadingPanel does not, meaning a level has begun loading. The cap of 60 clicks turns an
    // endless chain into a failure instead of a hang.
    string screens = string.Empty;
    for (int i = 0; i < 60; i++) {
      string screen = Host.Execute("show GiftPanel");
      if (screen.StartsWith("error") || !Host.Execute("show LoadingPanel").StartsWith("error")) {
        return screens;
      }
      screens += screen;
      Host.Execute("call GiftPanel HideClick");
    }
    throw new Exception("the gifts never end");
  }

  /// <summary>
  /// Builds a one-design save in the XML layout the loader reads. The three parts are spliced in
  /// unescaped, and every design gets the single upgrade Upgrade_Damage_1.
  /// </summary>
  private static string Xml(string basis, string element, string modes) {
    return "<?xml version=\"1.0\" encoding=\"utf-16\"?><PrototypeData>" + basis + "<MyElement>" + element
      + "</MyElement><MyModes>" + modes + "</MyModes><MyUpgrades><string>Upgrade_Damage_1</string></MyUpgrades></PrototypeData>";
  }

  [Fact]
  public void LaterStartLoadsTheSaveAndDuplicateSingletonsGo() {
    Host.Start();
    ClickThroughGifts();
    Host.Execute("wait 1.5");
    Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
    Host.Execute("call GameSceneButtons MainMenuButtonClick");
    Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    // The menu's own copies: DataHolder drops its object, InventoryHolder only its component.
    Assert.Single(UnityEngine.Object.FindObjectsOfType<DataHolder>());
    Assert.Single(UnityEngine.Object.FindObjectsOfType<InventoryHolder>());
    Assert.Equal(2, Host.Roots().Count(go => go.name == "InventoryHolder"));
    Assert.Equal(1, PlayerPrefs.GetInt("new_game"));
    // Whatever SetData and the played level leave behind is what the next two starts must load
    // from the save.
    Host.Execute("call MissionManager SetData");
    Host.Execute("click DesignsButton");
    string designs = Host.Execute("show PrototypePanel");

    // Second start: the save is read, and the designs now show the Rocket tower besides the Laser
    // tower.
    Restart();
    ClickThroughGifts();
    Assert.Contains("GoldLabel: \"1000\"", Host.Execute("show StatusPanel"));
    Assert.Contains("VipMoneyLabel: \"240\"", Host.Execute("show StatusPanel"));
    Assert.Equal(3, InventoryHolder.Link.GetElementCountByType(ElementType.Fire));
    Host.Execute("click DesignsButton");
    string later = Host.Execute("show PrototypePanel");
    Assert.Contains("Laser tower", designs);
    Assert.Contains("Laser tower", later);
    Assert.Contains("Rocket tower", later);

    // Third start, with no gifts left: the same gold and an identical designs screen show that
    // loading and saving again changed nothing.
    Restart();
    Assert.Contains("GoldLabel: \"1000\"", Host.Execute("show StatusPanel"));
    Host.Execute("click DesignsButton");
    Assert.Equal(later, Host.Execute("show PrototypePanel"));
  }

  [Fact]
  public void OldXmlDesignsAndInventoryAreReadAndResavedAsJson() {
    // clear_start 0 marks a later start, so the keys written below are read as the save.
    PlayerPrefs.SetInt("clear_start", 0);
    PlayerPrefs.SetInt("level_gift_gotten", 0);
    // The empty mode string becomes an empty slot. The levels trace to 2, 0, 1, then two unfilled
    // slots, which the assert counts as 0.
    PlayerPrefs.SetString("prototype_data_2", Xml("<MyBasis>Rocket</MyBasis>", "Fire", "<string>DamageUp_2</string><string></string><string>RangeUp_1</string>"));
    PlayerPrefs.SetString("prototype_data_3", Xml(string.Empty, "Water", string.Empty));
    // The unknown module name broken is dropped, which leaves only DamageUp_1 in the inventory,
    // and DamageUp counts as opened in the shop.
    PlayerPrefs.SetString("inventory_key", "<InventorySerializableItem><gold>500</gold><crystals>45</crystals><inventoryModule>"
      + "<string>DamageUp_1</string><string>broken</string></inventoryModule><moduleOpenNames><string>DamageUp</string></moduleOpenNames></InventorySerializableItem>");

    Host.Start();
    Host.Execute("click DesignsButton");

    // Design3 shows the design saved under prototype_data_2, which is prototypes[2]. Design4 holds
    // the basis-less prototype_data_3 and shows locked.
    string design = Host.Execute("show Design3");
    Assert.Contains("Rocket tower", design);
    Assert.Contains("ModeSprite [DamageUp]", design);
    Assert.Contains("stw_right_glow_fire", design);
    Assert.Contains("stw_lock_icon", Host.Execute("show Design4"));
    Prototype p = DataHolder.Link.prototypes[2];
    Assert.Equal(new[] { 2, 0, 1, 0, 0 }, p.MyModes.Select(m => m == null ? 0 : m.level));
    Assert.Equal("Upgrade_Damage_1", p.MyUpgrades.Single().name);
    Assert.StartsWith("{", PlayerPrefs.GetString("prototype_data_2"));
    Assert.Contains("GoldLabel: \"500\"", Host.Execute("show StatusPanel"));
    Assert.Equal("DamageUp", InventoryHolder.Link.inventoryModule.Single().SpriteName);
    Assert.True(InventoryHolder.Link.CheckModuleInShop("DamageUp"));
  }

  [Fact]
  public void EmptySaveOfALaterStartKeepsTheSceneDesigns() {
    PlayerPrefs.SetInt("clear_start", 0);
    PlayerPrefs.SetInt("level_gift_gotten", 0);

    Host.Start();

    Assert.Contains("GoldLabel: \"0\"", Host.Execute("show StatusPanel"));
    // With no designs saved, the scene's own designs stay: Arrows first, and the third slot
    // without a basis.
    Assert.Equal("Arrows", DataHolder.Link.prototypes[0].MyBasis.name);
    Assert.Null(DataHolder.Link.prototypes[2].MyBasis);
    Assert.Contains("MissionPanel", Host.Execute("show"));
  }

  [Fact]
  public void PanelsSwitchAndGoBackThroughTheHistory() {
    PlayerPrefs.SetInt("level_gift_gotten", 0);
    Host.Start();
    // The panels open under UI Root (depth 1 of the screen), the status bar left out.
    Func<string> panels = () => string.Join(",", Host.Execute("show").Split('\n')
      .Where(l => l.StartsWith("  ") && !l.StartsWith("   ") && l.Trim().EndsWith("Panel") && l.Trim() != "StatusPanel").Select(l => l.Trim()));

    Assert.Equal("MissionPanel", panels());
    Host.Execute("click DesignsButton");
    Host.Execute("click ModuleShopButton");
    Host.Execute("click RealShopButton");
    // Each button opens its panel over the last one, and each close below returns to the panel
    // before.
    Assert.Equal("PrototypePanel,ModuleShopPanel,RealShopPanel", panels());
    Host.Execute("call RealShopPanel HideClickButton");
    Assert.Equal("PrototypePanel,ModuleShopPanel", panels());
    Host.Execute("call ModuleShopPanel CloseButtonClick");
    Assert.Equal("PrototypePanel", panels());
    Host.Execute("call PrototypePanel CloseButtonClick");
    Assert.Equal("MissionPanel", panels());
    Host.Execute("click RealShopButton");
    Host.Execute("call RealShopPanel HideClickButton");
    Assert.Equal("MissionPanel", panels());
    // Back with an empty history: the mission panel stays.
    Messenger<PANEL_TYPE>.Broadcast("switch_panel", PANEL_TYPE.LAST_ACTIV_WINDOW);
    Messenger<PANEL_TYPE>.Broadcast("switch_panel", PANEL_TYPE.LAST_ACTIV_WINDOW);
    Assert.Equal("MissionPanel", panels());
  }

  [Fact]
  public void FirstStartShowsTheStartMessageAndLeadsIntoTheFirstMission() {
    Host.Start();
    string screens = ClickThroughGifts();

    // The gift panel opens on the start message, with no mission-done screen since no mission is
    // completed yet.
    Assert.StartsWith("GiftPanel\n  StartMessageDialog", screens);
    Assert.Contains("The enemy is after the souls in our core", screens);
    Assert.DoesNotContain("is done", screens);
    Assert.Contains("ModuleSprite [SlowOnHit]", screens);
    Assert.Contains("Element [33FFB7]Water[-]", screens);
    // The level loads behind the loading view, which shows for a second.
    Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    Host.Execute("wait 1.5");
    Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
    Assert.Equal(1, StatisticsManager.Link.GAMES_PLAYED);
    // The first start leaves level_gift_gotten at 0, the same value the returning-player tests
    // seed.
    Assert.Equal(0, PlayerPrefs.GetInt("level_gift_gotten", -1));
  }

  /// <summary>
  /// Gifts are due for the missions after gotten, up to completed. With 0 and 2, both missions give
  /// gifts: 8 module sprites, and the Rocket and Mortar bases in design slots 3 and 4. With 2 and
  /// 4, only missions 3 and 4 give theirs, Gauss and Disruptor.
  /// </summary>
  [Theory]
  [InlineData(0, 1, 4, "Rocket", true)]
  [InlineData(0, 2, 8, "Rocket,Mortar", false)]
  [InlineData(2, 4, 8, "Gauss,Disruptor", false)]
  public void CompletedMissionsGrantTheirGiftsOneScreenPerClick(int gotten, int completed, int modules, string bases, bool help) {
    PlayerPrefs.SetInt("clear_start", 0);
    PlayerPrefs.SetInt("level_gift_gotten", gotten);
    PlayerPrefs.SetInt("mission_complite_count", completed);
    Host.Start();
    string screens = ClickThroughGifts();

    Assert.Contains("Mission " + completed + " is done", screens);
    Assert.Equal(modules, screens.Split('\n').Count(l => l.Contains("ModuleSprite [")));
    Assert.Equal(help, screens.Contains("HelpObject"));
    string[] names = bases.Split(',');
    Assert.Equal(names, DataHolder.Link.prototypes.Skip(2).Take(names.Length).Select(p => p.MyBasis.name));
    // The slot after the granted bases must stay empty, so no extra design was filled.
    Assert.Null(DataHolder.Link.prototypes[2 + names.Length].MyBasis);
    Assert.Contains("MissionPanel", Host.Execute("show"));
    Assert.Equal(completed, PlayerPrefs.GetInt("level_gift_gotten"));
    Restart();
    Assert.DoesNotContain("GiftPanel", Host.Execute("show"));
  }

  [Fact]
  public void UpdateBonusShowsOnceAndGrantsCrystals() {
    // A returning player (one mission done, its gifts taken) whose save is of an older version.
    PlayerPrefs.SetInt("clear_start", 0);
    PlayerPrefs.SetInt("mission_complite_count", 1);
    PlayerPrefs.SetInt("level_gift_gotten", 1);
    // An old stored version makes the update message due; after it, the next start shows no gift
    // panel.
    PlayerPrefs.SetString("updateVersion", "0");
    Host.Start();
    string screens = ClickThroughGifts();

    Assert.StartsWith("GiftPanel\n  UpdateMessage", screens);
    // The 30 crystals land on an empty purse, so the VIP label shows 30.
    Assert.Contains("GiftDescription: \"+30\"", screens);
    Assert.Contains("VipMoneyLabel: \"30\"", Host.Execute("show StatusPanel"));
    Restart();
    Assert.DoesNotContain("GiftPanel", Host.Execute("show"));
  }

  [Theory]
  [InlineData(false, 1)]
  [InlineData(true, 2)]
  public void ExtraDialogueShowsOnceOrEveryTime(bool repeat, int times) {
    // Nothing in the game sends check_show_dop_plot; it is broadcast here.
    PlayerPrefs.SetInt("level_gift_gotten", 0);
    Host.Start();
    int shown = 0;
    for (int i = 0; i < 2; i++) {
      // The same dialogue is sent on each pass. With repeat false only the first pass shows it;
      // with repeat true both passes do.
      Messenger<bool, int>.Broadcast("check_show_dop_plot", repeat, 1);
      string screens = ClickThroughGifts();
      shown += screens.Contains("Remember: souls are our life.") ? 1 : 0;
    }
    // Dialogue 3, sent last, must neither write dop_plot3 nor open the gift panel.
    Messenger<bool, int>.Broadcast("check_show_dop_plot", repeat, 3);

    Assert.Equal(times, shown);
    Assert.Equal(1, PlayerPrefs.GetInt("dop_plot1"));
    Assert.False(PlayerPrefs.HasKey("dop_plot3"));
    Assert.DoesNotContain("GiftPanel", Host.Execute("show"));
  }

  [Fact]
  public void MissionPanelListsOpenedMissionsAndStartsOne() {
    PlayerPrefs.SetInt("level_gift_gotten", 1);
    PlayerPrefs.SetInt("mission_complite_count", 1);
    // Two stars on the first mission: Star2 shows on its button and Star3 does not. One completed
    // mission opens Mission2 but not Mission3.
    PlayerPrefs.SetInt("mission_stars_0", 2);
    Host.Start();
    string list = Host.Execute("show MissionPanel");
    Assert.Contains("Mission2", list);
    Assert.DoesNotContain("Mission3", list);
    Assert.Contains("Star2", Host.Execute("show Mission1"));
    Assert.DoesNotContain("Star3", Host.Execute("show Mission1"));

    // Mission 7 is not opened, so the start does nothing and the scene stays Menu.
    Host.Execute("call MissionManager StartMission 7");
    Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    Host.Execute("click Mission2");

    Assert.Equal("Level_2", SceneManager.GetActiveScene().name);
    Assert.Equal(100, DataHolder.Link.GetStartEnergy);
    Assert.Contains("EnergyLabel: \"100\"", Host.Execute("show Energy"));
  }

  [Fact]
  public void SetPlayerDataOpensEveryMission() {
    PlayerPrefs.SetInt("level_gift_gotten", 0);
    Host.Start();
    Host.Execute("call MissionManager SetData");
    Host.Execute("click DesignsButton");
    Host.Execute("call PrototypePanel CloseButtonClick");

    Assert.Contains("Mission5", Host.Execute("show MissionPanel"));
    // After SetData, five missions count as completed, and the list reaches Mission5.
    Assert.Equal(5, MissionManager.Link.GetCountMissionComplite());
    Assert.Contains("GoldLabel: \"1000\"", Host.Execute("show StatusPanel"));
  }

  [Fact]
  public void LoadingViewShowsATipWhileTheLevelLoads() {
    PlayerPrefs.SetInt("level_gift_gotten", 0);
    Host.Start();
    Assert.DoesNotContain("LoadingPanel", Host.Execute("show"));

    // Called directly, so the loading panel can be read before any wait lets the load finish.
    MissionManager.Link.StartMission(0);
    string loading = Host.Execute("show LoadingPanel");
    // The tips are the terms loading_message_data_0 to _9 in the current language; the panel must
    // show one of them in quotes.
    string[] tips = Enumerable.Range(0, 10).Select(i => I2.Loc.ScriptLocalization.Get("loading/loading_message_data_" + i)).ToArray();
    Assert.Contains(tips, t => loading.Contains("\"" + t + "\""));

    Host.Execute("wait 0.1");
    Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
    Assert.DoesNotContain("LoadingPanel", Host.Execute("show"));
  }
}
