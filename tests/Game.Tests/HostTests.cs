/*
 * Starts the game through the host, with a fresh host for each test, and checks two things: the
 * text dump of the menu screen, and which methods the call command can reach.
 */
using UnityEngine;
using Xunit;

/// <summary>The menu scene started through the host, as a player starts the game.</summary>
[Collection("Host")]
public class HostTests {
  public HostTests() {
    TestHost.Fresh("host-tests-");
  }

  [Fact]
  public void MenuStartShowsMissionPanelAndCurrencies() {
    // A returning player: the first start's gifts were already taken.
    PlayerPrefs.SetInt("level_gift_gotten", 0);

    Host.Start();
    string screen = Host.Execute("show");

    Assert.Contains("MissionPanel", screen);
    Assert.Contains("Mission1", screen);
    Assert.Contains("GoldLabel: \"0\"", screen);
    Assert.Contains("VipMoneyLabel: \"0\"", screen);
    Assert.DoesNotContain("GiftPanel", screen);
  }

  [Fact]
  public void CallReachesOnlyPublicMethods_StaticOnesToo() {
    Host.Start();
    // Names outside the public surface answer no method whatever the argument, and the refused
    // spend leaves crystals at 0.
    Assert.StartsWith("error: ArgumentException: no method SpendCrystal", Host.Execute("call InventoryHolder SpendCrystal -500"));
    Assert.StartsWith("error: ArgumentException: no method Credit", Host.Execute("call PurchaseManager Credit com.dramerix.matr.3"));
    Assert.Equal(0, InventoryHolder.Link.Crystals);
    // Static methods are reached too, and the reply names the declaring class PlayGamesScript
    // rather than the object name.
    Assert.StartsWith("called PlayGamesScript.ShowAchievementsUI", Host.Execute("call PlayGames ShowAchievementsUI"));
    Assert.StartsWith("called PlayGamesScript.ShowLeaderboardsUI", Host.Execute("call PlayGames ShowLeaderboardsUI"));
  }
}
