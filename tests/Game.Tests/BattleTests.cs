/*
 * Plays whole battles through the static game host. Each test starts from TestHost.Fresh, starts a
 * mission with the menu's own host command, then alternates host commands sent through Run with
 * Engine.Run, which advances the game by the given seconds. With no towers built, units die from
 * damage dealt straight to their targets. Private counters are read with Kit.Get, and RunUntil
 * polls a condition in 0.1-second steps.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static TestHost;

/// <summary>
/// The battle played through the host: a mission started from the menu,
/// its waves, units and souls, the end of the battle, the speed buttons and the first battle's help.
/// Units are killed through their own targets (no towers here).
/// </summary>
[Collection("Host")]
public class BattleTests {
  /// <summary>
  /// xUnit makes a new instance per test, so the culture and the host reset apply before each test;
  /// the invariant culture keeps numbers compared with label text independent of the machine.
  /// </summary>
  public BattleTests() {
    CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    TestHost.Fresh("battle-tests-");
  }

  /// <summary>Starts the mission from the menu; the first level's help window is closed.</summary>
  private static Mission StartMission(int index) {
    Host.Start();
    Run("call MissionManager StartMission " + index);
    Engine.Run(0.5f);
    // Mission 0 opens with the help window, which pauses the game; closing it lets time run.
    if (index == 0)
      Run("call TowerHelper Click");
    return Kit.Assets<Mission>("Missions")[index];
  }

  private static UnitBase[] Units() {
    return UnityEngine.Object.FindObjectsOfType<UnitBase>();
  }

  /// <summary>
  /// A unit that is not yet attackable keeps its HP under this damage (the walk test checks that it
  /// stays 60), so this kills a unit once it is past the spawner zone.
  /// </summary>
  private static void Kill(UnitBase unit) {
    (unit.myTarget as UnitTarget).TakeDamage(100000, DamageType.FIX_DAMAGE, ElementType.None);
  }

  /// <summary>
  /// Checks before each 0.1-second step and once after the last, so a condition already true costs
  /// no game time; with 1.5 seconds it runs about 15 steps, and float rounding of t may add one.
  /// </summary>
  private static bool RunUntil(Func<bool> condition, float seconds) {
    for (float t = 0; t < seconds; t += 0.1f) {
      if (condition())
        return true;
      Engine.Run(0.1f);
    }
    return condition();
  }

  private static string Label(string name) {
    return Host.Find(name).GetComponent<UILabel>().text;
  }

  private static bool Shown(string name) {
    // Host.Find signals a missing object with ArgumentException, read here as not shown; any other
    // exception still fails the test, and Label has no such catch.
    try { Host.Find(name); return true; } catch (ArgumentException) { return false; }
  }

  /// <summary>
  /// MaxSoul is private to EnemyWatcher, hence Kit.Get; it and the number of SoulAI objects must
  /// both equal the mission's CountSoul.
  /// </summary>
  [Theory]
  [InlineData(0)]
  [InlineData(2)]
  public void LevelStartsWithMissionEnergyAndSoulsAndSendsAnnouncedWaves(int index) {
    Mission mission = StartMission(index);
    Assert.Equal(mission.LevelName, SceneManager.GetActiveScene().name);
    Assert.Equal(mission.StartEnergy.ToString(), Label("EnergyLabel"));
    Assert.Equal(mission.CountSoul, (int)Kit.Get(UnityEngine.Object.FindObjectOfType<EnemyWatcher>(), "MaxSoul"));
    Assert.Equal(mission.CountSoul, UnityEngine.Object.FindObjectsOfType<SoulAI>().Length);
    Vector3 shower = Host.Find("PathShower").transform.position;
    Engine.Run(1f);
    Assert.True(Host.Find("PathShower").transform.position.z < shower.z, "the path preview walks to the core");

    // Before the first wave: the next-wave button, no wave label.
    Assert.True(Shown("NextWaveButton"));
    Assert.False(Shown("WaveLabel"));
    int waves = UnitPoolSpawner.Link.WavesCount;
    UnitStatsPool pool = Kit.Asset<UnitStatsPool>("UnitPools/NewUnitPool_" + mission.Level);
    UnitStats first = pool.units[0];
    // The first wave is the leading run of identical entries: for units [A, A, A, B] firstCount is
    // 3, so the wave bar must show 3 × A.MaxHp and three units must be out.
    int firstCount = pool.units.TakeWhile(u => u == first).Count();

    Run("call GameSceneButtons ForceButtonClick");
    Assert.Equal("WAVE\n1/" + waves, Label("WaveLabel"));
    Assert.False(Shown("NextWaveButton"));
    Assert.Equal(first.MaxHp * firstCount, (float)Kit.Get(UnityEngine.Object.FindObjectOfType<WaveHpBar>(), "maxHp"));
    // Pressing again while the wave comes out sends nothing more.
    Run("call GameSceneButtons ForceButtonClick");
    Engine.Run(firstCount + 1f);
    Assert.Equal(firstCount, Units().Length);
    // Between waves the button is back; it sends the second wave at once.
    Assert.True(Shown("NextWaveButton"));
    Run("call GameSceneButtons ForceButtonClick");
    Assert.Equal("WAVE\n2/" + waves, Label("WaveLabel"));
    Engine.Run(0.5f);
    // pool.units[firstCount] opens the second wave; z above 40 places it near the start of a path
    // that, as the PathShower check shows, runs toward smaller z.
    Assert.Contains(Units(), u => u.MaxHP == pool.units[firstCount].MaxHp && u.transform.position.z > 40);
  }

  /// <summary>
  /// After the zone a kill pays energy: mission 0 starts at 90 (see the defeat test's restart), so
  /// one kill gives 95. The dead unit is deactivated into the pool and later respawned with its 60
  /// HP.
  /// </summary>
  [Fact]
  public void UnitsWalkBehindBlackShieldUntilTheZoneThenDieForEnergyIntoThePool() {
    StartMission(0);
    Run("call GameSceneButtons ForceButtonClick");
    UnitBase unit = Units().Single();
    Transform visual = unit.GetComponentInChildren<DefaultUnitVisual>().transform;
    Assert.False(unit.myTarget.EnabledToAttack);
    Assert.True(visual.Find("BlackShield").gameObject.activeSelf);
    Kill(unit);
    Assert.Equal(60, unit.HP);

    Assert.True(RunUntil(() => unit.myTarget.EnabledToAttack, 3f), "the spawner zone makes it attackable");
    Assert.False(visual.Find("BlackShield").gameObject.activeSelf);
    Assert.True(unit.IsMoving);
    Kill(unit);
    Assert.Equal("95", Label("EnergyLabel"));
    Assert.True(visual.Find("DieEffect").gameObject.activeSelf);
    Assert.True(RunUntil(() => !unit.gameObject.activeSelf, 1.5f), "the death delay ends in the pool");
    Assert.True(RunUntil(() => unit.gameObject.activeSelf, 3f), "the pooled unit is spawned again");
    // FindObjectsOfTypeAll also returns inactive objects; two instances in all shows the dead unit
    // was reused rather than a new one made.
    Assert.Equal(2, Resources.FindObjectsOfTypeAll<UnitBase>().Count(u => u.name == "Unit(Clone)") );
    Assert.Equal(60, unit.HP);
    Assert.True(visual.Find("Model_Default").gameObject.activeSelf);
  }

  /// <summary>
  /// The same 10 damage leaves 45, 50 or 55 shield for Fire, Air and Water: Fire removes 5 more and
  /// Water 5 fewer than Air. A 500 hit leaves HP at 120, so the excess does not reach HP; the next
  /// one makes the Hydra split into two 25-HP minions beside it.
  /// </summary>
  [Theory]
  [InlineData(ElementType.Fire, 45f)]
  [InlineData(ElementType.Water, 55f)]
  [InlineData(ElementType.Air, 50f)]
  public void ElementShieldTakesDamageByElementAndHydraSplits(ElementType attack, float shieldLeft) {
    StartMission(2);
    HydraStats hydra = Kit.Asset<HydraStats>("Units/Hydra");
    UnitBase unit = UnitPoolSpawner.Link.SpawnUnitInPosition(hydra, null, 0, new Vector3(0, 0, 30), false);
    Engine.Run(0.1f);
    unit.myTarget.EnabledToAttack = true;
    Assert.True(unit.GetComponentInChildren<DefaultUnitVisual>().transform.Find("WaterShield").gameObject.activeSelf);
    UnitTarget target = unit.myTarget as UnitTarget;

    target.TakeDamage(10, DamageType.NORMAL, attack);
    Assert.Equal(shieldLeft, target.Shield);
    Assert.Equal(120, target.HP);
    target.TakeDamage(500, DamageType.NORMAL, attack);
    Assert.Equal(120, target.HP);
    target.TakeDamage(500, DamageType.NORMAL, attack);
    Engine.Run(0.1f);
    UnitBase[] minions = Units().Where(u => u.MaxHP == 25).ToArray();
    Assert.Equal(2, minions.Length);
    Assert.All(minions, m => Assert.True(m.myTarget.EnabledToAttack && (m.transform.position - unit.transform.position).magnitude < 1.5f));
    // Attackable at once, so they show their element shield, not the black one.
    Assert.All(minions, m => Assert.False(m.GetComponentInChildren<DefaultUnitVisual>().transform.Find("BlackShield").gameObject.activeSelf));
  }

  /// <summary>
  /// Killing a carrier removes one of the 10 souls without counting it as lost (SoulCollect stays
  /// 0). The next carrier must have HP above 0 so the dying one is skipped; once it escapes, its
  /// soul counts as lost (SoulCollect 1) and it gives no energy.
  /// </summary>
  [Fact]
  public void CarriersTakeSoulsAtTheCoreAKilledOneDropsItAnEscapedOneLosesIt() {
    StartMission(0);
    EnemyWatcher watcher = UnityEngine.Object.FindObjectOfType<EnemyWatcher>();
    Run("call GameSceneButtons ForceButtonClick");
    UnitBase carrier = null;
    Assert.True(RunUntil(() => (carrier = Units().FirstOrDefault(u => u.HaveSoul)) != null, 30f));
    Assert.True(carrier.IsExitMove);
    Assert.Equal(10, UnityEngine.Object.FindObjectsOfType<SoulAI>().Length);
    Kill(carrier);
    Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<SoulAI>().Length == 9, 2f), "the dropped soul goes");
    Assert.Equal(0, (int)Kit.Get(watcher, "SoulCollect"));

    UnitBase next = null;
    Assert.True(RunUntil(() => (next = Units().FirstOrDefault(u => u.HaveSoul && u.HP > 0)) != null, 10f));
    Assert.True(RunUntil(() => !next.myTarget.EnabledToAttack, 30f), "out of the zone it is behind the black shield");
    Assert.True(next.HaveSoul);
    string energy = Label("EnergyLabel");
    Assert.True(RunUntil(() => (int)Kit.Get(watcher, "SoulCollect") == 1, 10f), "the soul is lost at the exit");
    Assert.True(RunUntil(() => !next.gameObject.activeSelf, 2f));
    Assert.True(next.Unspawned);
    Assert.Equal(energy, Label("EnergyLabel"));
  }

  /// <summary>
  /// Each poll kills every attackable living unit until the end window shows. Winning mission 0
  /// pays 100 gold and 30 crystals, gives 3 stars and records 18 kills; the repeated end_game_event
  /// must leave the completion count at 1.
  /// </summary>
  [Fact]
  public void WinGivesStarsAndRewardsSavedThenMenuGifts() {
    StartMission(0);
    Run("call GameSceneButtons ForceButtonClick");
    Assert.True(RunUntil(() => {
      foreach (UnitBase u in Units())
        if (u.myTarget.EnabledToAttack && u.HP > 0)
          Kill(u);
      return Shown("EndGameWindow");
    }, 200f));
    Assert.Equal("Victory", Label("ResultLabel"));
    Assert.Equal("100", Label("GoldLabel"));
    Assert.Equal("30", Label("CrystalLabel"));
    Assert.Equal(0, Time.timeScale);
    Engine.Run(2f);
    Assert.True(Shown("Star_3"));
    Assert.Equal(1, PlayerPrefs.GetInt("mission_complite_count"));
    Assert.Equal(3, PlayerPrefs.GetInt("mission_stars_0"));
    Assert.Equal(3, StatisticsManager.Link.LAST_GAME_STARS);
    Assert.Equal(18, StatisticsManager.Link.ENEMIES_KILLED);
    // A second report of the same battle is ignored.
    Messenger<int, int>.Broadcast("end_game_event", 10, 10);
    Assert.Equal(1, PlayerPrefs.GetInt("mission_complite_count"));

    Run("call GameSceneButtons MainMenuButtonClick");
    Engine.Run(1f);
    Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    Assert.Equal(1, Time.timeScale);
    Assert.True(Shown("GiftPanel"));
    Assert.Equal("100", Label("StatusPanel/GoldLabel"));
  }

  /// <summary>
  /// With no kills the units carry the souls off and the battle is lost; restarting reloads Level_1
  /// with mission 0's starting energy of 90.
  /// </summary>
  [Fact]
  public void DefeatWhenTheSoulsAreGoneGivesNothingAndRestarts() {
    StartMission(0);
    Run("call GameSceneButtons ForceButtonClick");
    Assert.True(RunUntil(() => Shown("EndGameWindow"), 200f));
    Assert.Equal("Defeat", Label("ResultLabel"));
    Assert.Equal("0", Label("GoldLabel"));
    Assert.Equal(0, PlayerPrefs.GetInt("mission_complite_count"));
    Assert.Equal(0, StatisticsManager.Link.LAST_GAME_STARS);

    Run("call GameSceneButtons RestartButtonClick");
    Engine.Run(1f);
    Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
    Assert.False(Shown("EndGameWindow"));
    Assert.Equal("90", Label("EnergyLabel"));
  }

  /// <summary>
  /// Of 10 souls, 10 left gives 3 stars, 5 gives 2, 4 gives 1 and 0 gives 0; a mission with no
  /// souls gives 0 rather than failing.
  /// </summary>
  [Theory]
  [InlineData(10, 10, 3)]
  [InlineData(10, 5, 2)]
  [InlineData(10, 4, 1)]
  [InlineData(10, 0, 0)]
  [InlineData(0, 0, 0)]
  public void StarsFromSoulsLeft(int maxSoul, int left, int stars) {
    Assert.Equal(stars, MissionManager.GetStars(maxSoul, left));
  }

  /// <summary>
  /// Pause remembers the speed: Fast is ignored while paused, unpausing restores 2, and Fast then
  /// toggles back to 1. The second menu press hides the buttons within 0.5 seconds.
  /// </summary>
  [Fact]
  public void PauseDoubleSpeedResumeAndMenu() {
    StartMission(0);
    Run("call GameSceneButtons FastButtonClick");
    Assert.Equal(2, Time.timeScale);
    Run("call GameSceneButtons PauseButtonClick");
    Assert.Equal(0, Time.timeScale);
    Vector3 shower = Host.Find("PathShower").transform.position;
    Run("wait 1");
    Assert.Equal(shower, Host.Find("PathShower").transform.position);
    // The speed cannot change while paused; resuming brings the double speed back.
    Run("call GameSceneButtons FastButtonClick");
    Assert.Equal(0, Time.timeScale);
    Run("call GameSceneButtons PauseButtonClick");
    Assert.Equal(2, Time.timeScale);
    Run("call GameSceneButtons FastButtonClick");
    Assert.Equal(1, Time.timeScale);

    Run("call GameSceneButtons ShowMenuButtonClick");
    Assert.True(Shown("RestartButton") && Shown("MainMenuButton"));
    Run("call GameSceneButtons ShowMenuButtonClick");
    Engine.Run(0.5f);
    Assert.False(Shown("MainMenuButton"));
  }

  /// <summary>
  /// Starts mission 0 without StartMission, so the help window is still open; the four tooltips are
  /// counted as lines of the presenter's show output.
  /// </summary>
  [Fact]
  public void FirstBattleTooltipsAndTheHelperThatPauses() {
    Host.Start();
    Run("call MissionManager StartMission 0");
    Engine.Run(0.5f);
    Assert.True(Shown("HelpWindow"));
    Assert.Equal(0, Time.timeScale);
    string tips = Run("show TutorialPresenter");
    Assert.Equal(4, tips.Split('\n').Count(l => l.Contains("Tooltip(Clone)")));
    Run("call TowerHelper Click");
    Assert.False(Shown("HelpWindow"));
    Assert.Equal(1, Time.timeScale);
  }

  /// <summary>
  /// The third mission has no first-battle tutorial; its helper appears within 60 seconds of the
  /// first wave and pauses the game, and closing it restores the double speed.
  /// </summary>
  [Fact]
  public void LaterLevelsShowTheHelperOnTheSecondWaveKeepingTheSpeed() {
    StartMission(2);
    Assert.False(Shown("HelpWindow"));
    Assert.Null(UnityEngine.Object.FindObjectOfType<FirstGameTutorial>());
    Run("call GameSceneButtons FastButtonClick");
    Run("call GameSceneButtons ForceButtonClick");
    Assert.False(Shown("HelpWindow"));
    Assert.True(RunUntil(() => Shown("HelpWindow"), 60f));
    Assert.Equal(0, Time.timeScale);
    Run("call TowerHelper Click");
    Assert.Equal(2, Time.timeScale);
  }
}
