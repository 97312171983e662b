/*
 * Plays the menu scene through the host to test shops, skills, the status bar, ads, achievements
 * and the menu tutorial. Save writes a returning player's PlayerPrefs before Host.Start reads
 * them. Host commands then act on panels, and "show" returns text containing labels as Name:
 * "text" and sprites in brackets, which the tests search. The class's own Run, not TestHost.Run,
 * joins the outputs of several commands and does not fail on an error reply. Restart rebuilds
 * everything from the saved file. Store purchases grant nothing until
 * UnityPurchasing.AnswerPaidForTests(true) is called.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using Xunit;
using static TestHost;

/// <summary>Through the menu scene: module shop, real-money shop, skills, status bar and ads,
/// achievements, menu tutorial.</summary>
[Collection("Host")]
public class ShopTests {
  public ShopTests() {
    // Each test gets its own save file, emptied, with the engine reset.
    TestHost.Fresh("shop-tests-");
  }

  /// <summary>A returning player's save: currencies, completed missions (their gifts taken), opened shop modules.</summary>
  private static void Save(int gold, int crystals, int missions, params string[] open) {
    PlayerPrefs.SetInt("clear_start", 0);
    // Setting the gift count equal to the mission count means every completed mission's gift
    // counts as taken.
    PlayerPrefs.SetInt("level_gift_gotten", missions);
    PlayerPrefs.SetInt("mission_complite_count", missions);
    // The inventory is one XML string holding gold, crystals and one <string> element per opened
    // module name; with no names the moduleOpenNames element is empty.
    PlayerPrefs.SetString("inventory_key", "<InventorySerializableItem><gold>" + gold + "</gold><crystals>" + crystals
      + "</crystals><moduleOpenNames>" + string.Concat(open.Select(n => "<string>" + n + "</string>")) + "</moduleOpenNames></InventorySerializableItem>");
  }

  private static string Run(params string[] commands) {
    // Each output is followed by a newline and all of them are joined, so one Contains check can
    // search the combined text of several commands.
    return string.Join("", commands.Select(c => Host.Execute(c) + "\n"));
  }

  [Fact]
  public void ModuleShopSellsAnOpenedModuleForCrystalsAfterConfirmation() {
    Save(0, 50, 0, "DamageUp", "RangeUp");
    Host.Start();
    string shop = Run("click ModuleShopButton", "show ModuleShopPanel");
    // The shop shows a lock_module sprite somewhere, and the offered module costs 10 crystals.
    Assert.Contains("MainSprite [lock_module]", shop);
    Assert.Contains("TitleLabel: \"Power core\"", shop);
    Assert.Contains("CostLabel: \"10\"", shop);

    // Buying asks first; the confirmation names the module in colour markup.
    Assert.Contains("Buy module: [33FFB7]Power core[-] ?", Run("call ModuleShopPanel BuyModuleClick", "show ConfirmWindow"));
    // Cancelling leaves the crystals at 50.
    Assert.Contains("VipMoneyLabel: \"50\"", Run("call ConfirmWindow CancelClick", "show StatusPanel"));

    // Confirming spends 10 (50 → 40), adds one DamageUp to the inventory, and raises the next
    // copy's price to 15.
    Run("call ModuleShopPanel BuyModuleClick", "call ConfirmWindow OkClick");
    Assert.Contains("VipMoneyLabel: \"40\"", Host.Execute("show StatusPanel"));
    Assert.Equal(new[] { "DamageUp" }, InventoryHolder.Link.inventoryModule.Select(m => m.SpriteName));
    Assert.Contains("CostLabel: \"15\"", Host.Execute("show BuyModuleWindow"));
  }

  [Fact]
  public void WithTooFewCrystalsTheConfirmOffersTheRealShop_ClosingItReturnsToTheModuleShop() {
    Save(0, 5, 0, "DamageUp");
    Host.Start();
    // With 5 crystals against a price of 10, the buy button shows as inactive, yet a click still
    // opens the confirm window.
    Assert.Contains("BuyButton [button_inactive]", Run("click ModuleShopButton", "show BuyModuleWindow"));
    Assert.Contains("Not enough crystals. Visit the shop?", Run("call ModuleShopPanel BuyModuleClick", "show ConfirmWindow"));
    // A bare "show" lists the open panels; confirming opens the real-money shop.
    Assert.Contains("RealShopPanel", Run("call ConfirmWindow OkClick", "show"));
    string menu = Run("call RealShopPanel HideClickButton", "show");
    Assert.Contains("ModuleShopPanel", menu);
    Assert.DoesNotContain("RealShopPanel", menu);
    // Nothing is spent and no module is added.
    Assert.Equal(5, InventoryHolder.Link.Crystals);
    Assert.Empty(InventoryHolder.Link.inventoryModule);
  }

  [Fact]
  public void ALockedModuleShowsNoBuyButton() {
    Save(0, 50, 0, "DamageUp");
    Host.Start();
    // Clicking a different shop item shows a module not opened in this save, which has only
    // DamageUp.
    string window = Run("click ModuleShopButton", "click ShopModuleItem(Clone)#1", "show BuyModuleWindow");
    Assert.Contains("TitleLabel: \"Locked module\"", window);
    Assert.DoesNotContain("BuyButton", window);
  }

  [Theory]
  [InlineData("DamageUp", 0, 0, 10)]
  [InlineData("DamageUp", 1, 1, 20)]
  [InlineData("DamageUp", 7, 0, 40)]
  [InlineData("AOEUp", 1, 0, 30)]
  public void ModulePriceRisesWithCopiesOwnedAndFitted(string name, int owned, int fitted, int price) {
    Host.Start();
    ModulePrototype module = ScriptableObjectDatabase.GetModuleS(name, 1);
    // Owned copies go into the inventory, and fitted copies fill design 0's slots from index 0.
    for (int i = 0; i < owned; i++) InventoryHolder.Link.inventoryModule.Add(module);
    for (int i = 0; i < fitted; i++) DataHolder.Link.prototypes[0].MyModes[i] = module;
    // None owned costs 10, one owned plus one fitted costs 20, seven owned costs 40, and one AOEUp
    // owned costs 30.
    Assert.Equal(price, MyAssetStaticManager.GetModuleCost(name));
  }

  [Fact]
  public void RealShopShowsStorePricesAndGrantsOnlyAPaidPurchaseOnce() {
    Save(0, 0, 0);
    Host.Start();
    string shop = Run("click RealShopButton", "show RealShopPanel");
    // Prices come from the store and are shown with a dollar sign.
    Assert.Contains("Price1: \"0.99 $\"", shop);
    Assert.Contains("Price6: \"4.99 $\"", shop);
    // Until the store answers "paid", neither purchase grants gold or crystals.
    Run("call RealShopPanel ClickBuy1000", "call RealShopPanel ClickBuyCrystal2", "wait 1");
    Assert.Equal(0, InventoryHolder.Link.Gold);
    Assert.Equal(0, InventoryHolder.Link.Crystals);

    UnityPurchasing.AnswerPaidForTests(true);
    // Crystal pack 2 bought twice yields 70 crystals, not 140: the purchase made before the switch
    // is not granted afterwards.
    Run("call RealShopPanel ClickBuyCrystal2", "wait 1");
    Assert.Contains("VipMoneyLabel: \"70\"", Host.Execute("show StatusPanel"));
  }

  [Theory]
  [InlineData(0, "+1000", "+2100", "+3200", 2100)]
  [InlineData(2, "+1500", "+3150", "+4800", 3150)]
  public void GoldPacksFollowTheLastMissionsGold(int missions, string pack1, string pack2, string pack3, int granted) {
    // Pack sizes grow with completed missions: with 2 missions each label is 1.5 times the
    // 0-mission value (2100 → 3150).
    Save(0, 0, missions);
    Host.Start();
    string shop = Run("click RealShopButton", "show RealShopPanel");
    Assert.Contains("GOLD_1: \"" + pack1 + "\"", shop);
    Assert.Contains("GOLD_2: \"" + pack2 + "\"", shop);
    Assert.Contains("GOLD_3: \"" + pack3 + "\"", shop);
    UnityPurchasing.AnswerPaidForTests(true);
    // ClickBuy2000 grants the GOLD_2 amount shown, 2100 or 3150.
    Run("call RealShopPanel ClickBuy2000", "wait 1");
    Assert.Equal(granted, InventoryHolder.Link.Gold);
  }

  [Fact]
  public void SkillsAreUpgradedWithGoldChosenAndKeptAcrossRestarts() {
    Save(1000, 0, 2);
    Host.Start();
    // Two energy upgrades take the skill from level 1 to level 3 at a combined cost of 900 of the
    // 1000 gold, leaving 100; the next level costs 1000.
    Run("call SkillPanel Show", "call SkillPanel EnergyClick", "call SkillPanel UpgradeButtonClick", "call SkillPanel UpgradeButtonClick");
    string panel = Host.Execute("show SkillPanel");
    Assert.Contains("LevelLabel: \"Level 3\"", panel);
    Assert.Contains("Energy +80%", panel);
    Assert.Contains("Costlabel: \"1000\"", panel);
    Assert.Contains("GoldLabel: \"100\"", Host.Execute("show StatusPanel"));
    Run("call SkillPanel UseClick");

    // After restarting, both the chosen skill and its level are read back from the save.
    Restart();
    Assert.Contains("ActiveSkillButton [mm_skill_energy]", Host.Execute("show MainMenu"));
    Assert.Contains("LevelLabel: \"Level 3\"", Run("call SkillPanel Show", "show SkillPanel"));
  }

  [Fact]
  public void ASkillUpgradeWithoutEnoughGoldOffersTheShopAndChangesNothing() {
    Save(100, 0, 2);
    Host.Start();
    Assert.Contains("ButtonUpp [button_inactive]", Run("call SkillPanel Show", "call SkillPanel EnergyClick", "show SkillPanel"));
    // The upgrade is refused with a prompt, and the level and gold stay as they were.
    Assert.Contains("Not enough gold", Run("call SkillPanel UpgradeButtonClick", "show ConfirmWindow"));
    Assert.Contains("LevelLabel: \"Level 1\"", Host.Execute("show SkillPanel"));
    Assert.Equal(100, InventoryHolder.Link.Gold);
  }

  [Theory]
  [InlineData(1, "EnergyClick", "Double damage")]
  [InlineData(2, "EnergyClick", "Energy surge")]
  [InlineData(3, "StunClick", "Double damage")]
  [InlineData(4, "StunClick", "Stun")]
  public void ASkillOpensWithEnoughCompletedMissions(int missions, string click, string title) {
    Save(0, 0, missions);
    Host.Start();
    // Energy opens at 2 missions and Stun at 4; selecting a skill that is not yet open leaves the
    // title at "Double damage".
    Assert.Contains("TitleLabel: \"" + title + "\"", Run("call SkillPanel Show", "call SkillPanel " + click, "show SkillPanel"));
  }

  [Fact]
  public void ASkillAtItsLastLevelOffersNoUpgrade() {
    Save(0, 0, 0);
    // Level 4 is the damage skill's last level: the panel shows +200% and no upgrade button.
    PlayerPrefs.SetInt("Level_const_DubleDame", 4);
    Host.Start();
    string panel = Run("call SkillPanel Show", "show SkillPanel");
    Assert.Contains("Damage +200%", panel);
    Assert.DoesNotContain("ButtonUpp", panel);
  }

  [Fact]
  public void StatusBarShowsDescriptionsAndTheRewardedVideoGrantsGold() {
    Save(100, 5, 2);
    Host.Start();
    Assert.Contains("Crystals buy modules.", Run("call StatusPanel ShowCrystalDescription", "show StatusPanel"));
    Assert.Contains("CountReward: \"+300\"", Host.Execute("show StatusPanel"));
    // Watching the rewarded video adds the +300 shown (100 → 400) and hides its button.
    Run("call StatusPanel ShowAdmob", "wait 1");
    string bar = Host.Execute("show StatusPanel");
    Assert.Contains("GoldLabel: \"400\"", bar);
    Assert.DoesNotContain("AdmobButton", bar);
    // Half an hour later a new video is offered.
    PlayerPrefs.SetString("SAVE_TIME", DateTime.Now.AddMinutes(-31).Ticks.ToString());
    // A short wait lets the status bar recheck the stored SAVE_TIME ticks.
    Run("wait 0.1");
    Assert.Contains("AdmobButton", Host.Execute("show StatusPanel"));
  }

  [Theory]
  [InlineData(1, 60, false)]
  [InlineData(2, 10, false)]
  [InlineData(2, 31, true)]
  public void RewardedVideoIsOfferedAfterTwoMissionsEveryHalfHour(int missions, int minutesSinceLastAd, bool offered) {
    Save(0, 0, missions);
    // SAVE_TIME holds the ticks of the last ad. Offers need 2 missions and more than half an hour:
    // 1 mission at 60 minutes, or 2 missions at 10 minutes, gives no offer.
    PlayerPrefs.SetString("SAVE_TIME", DateTime.Now.AddMinutes(-minutesSinceLastAd).Ticks.ToString());
    Host.Start();
    Assert.Equal(offered, Host.Execute("show StatusPanel").Contains("AdmobButton"));
  }

  [Fact]
  public void AchievementsFromStatisticsAndDesignsAreReportedOnceAndTheRecordOnce() {
    Save(1000, 0, 0);
    PlayerPrefs.SetInt("ENEMIES_KILLED", 101);
    PlayerPrefs.SetInt(PlayGamesScript.INFINITY_TAG, 7);
    Host.Start();
    // Buying two upgrades of Design1 reports the upgrade achievement after the kill achievement
    // and the score already reported at start.
    Run("click DesignsButton", "click Design1", "call UpgradePanel BuyUpgrade 0", "call UpgradePanel BuyUpgrade 1");
    Assert.Equal(new[] { "achievement ACHIEVEMENT_ID_KILL_100 100", "score LEADERBOARD_ID 7", "achievement ACHIEVEMENT_ID_UPGRADE_BASIS 100" },
      Local.Reports.Select(r => r.ToString()));

    Restart();
    // After the restart the score is not reported again.
    Assert.DoesNotContain(Local.Reports, r => r.isScore);
  }

  [Theory]
  [InlineData(100, 10, 0, 0, "")]
  [InlineData(101, 11, 1, 1, "KILL_100 USE_TEN_DOOR ONE_SOUL_AT_LAST_ROUND")]
  [InlineData(1001, 0, 3, 2, "KILL_100 KILL_1000 THREE_STARS_AT_LAST_ROUND")]
  public void StatisticsUnlockAchievementsAboveTheirThresholds(int killed, int doors, int stars, int souls, string expected) {
    PlayerPrefs.SetInt("ENEMIES_KILLED", killed);
    PlayerPrefs.SetInt("DOOR_OPENED", doors);
    PlayerPrefs.SetInt("LAST_GAME_STARS", stars);
    PlayerPrefs.SetInt("LAST_GAME_SOUL_SAFE", souls);
    Host.Start();
    // Thresholds are crossed only by larger values: 100 kills and 10 doors report nothing, while
    // 101 and 11 do; 2 saved souls does not report ONE_SOUL_AT_LAST_ROUND.
    Assert.Equal(expected, string.Join(" ", Local.Reports.Where(r => !r.isScore).Select(r => r.id.Replace("ACHIEVEMENT_ID_", ""))));
  }

  [Fact]
  public void FirstModuleBoughtLeadsToTheDesignsWithTheirTooltip() {
    Save(0, 50, 0, "DamageUp");
    Host.Start();
    Run("click ModuleShopButton", "call ModuleShopPanel BuyModuleClick", "call ConfirmWindow OkClick");
    // The first module bought brings up a tooltip step in the confirm window.
    Assert.Contains("Put a module into a slot.", Host.Execute("show ConfirmWindow"));
    string menu = Run("call ConfirmWindow OkClick", "show");
    Assert.Contains("PrototypePanel", menu);
    Assert.DoesNotContain("ModuleShopPanel", menu);
    Assert.Contains("Tooltip: \"Set the element, modules and upgrades here.\"", menu);
    // While the designs tooltip is up, time is stopped.
    Assert.Equal(0f, Time.timeScale);

    // Closing the designs panel clears the tooltip and restores time.
    Assert.DoesNotContain("Tooltip:", Run("call PrototypePanel CloseButtonClick", "show Tutorial"));
    Assert.Equal(1f, Time.timeScale);
    Run("click ModuleShopButton", "call ModuleShopPanel BuyModuleClick", "call ConfirmWindow OkClick");
    // A second purchase leaves no confirm window behind, so the tooltip step does not repeat.
    Assert.Throws<ArgumentException>(() => Host.Find("ConfirmWindow"));
  }
}
