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
}
