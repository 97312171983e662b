/*
 * Tests towers in the battle scene through the host by setting up a design, building, and stepping
 * frames until a condition holds. StartBattle fills design slot 0 after Host.Start and before
 * StartMission; mission 0 also needs a TowerHelper click. Tower builds on drop area 1 with ample
 * energy, levels the tower up and sends the first wave. RunUntil then steps frames while the tests
 * read energy, damage, shields, buffs and panel text. Units and HitUnit select living units and
 * those already damaged.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestHost;

/// <summary>
/// Towers in the battle scene through the host (building, fighting with modules, the
/// tower panel, the shield generator) and the rules they rest on.
/// </summary>
[Collection("Host")]
public class TowerTests {
  public TowerTests() {
    // With the invariant culture, numbers turned into text format with a '.' decimal point.
    CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
    TestHost.Fresh("tower-tests-");
  }

  /// <summary>Design slot 0 gets the element and modules, then mission index `mission` starts.</summary>
  static void StartBattle(int mission, string element = "None", params string[] modules) {
    PlayerPrefs.SetInt("level_gift_gotten", 0);
    Host.Start();
    Prototype design = DataHolder.Link.prototypes[0];
    // Assets load by path, and modules fill the design's slots from index 0 in order.
    design.MyElement = Kit.Asset<Element>("Elements/" + element);
    for (int i = 0; i < modules.Length; i++)
      design.MyModes[i] = Kit.Asset<ModulePrototype>("Modules/" + modules[i]);
    Run("call MissionManager StartMission " + mission);
    // The TowerHelper click is done only for mission 0.
    if (mission == 0)
      Run("call TowerHelper Click");
  }

  static TowerBase Build(int area, int item) {
    Run("click DropArea_" + area);
    // Item 1 is clicked without a suffix and item n above 1 as "#n", so item 2 becomes
    // "TowerItem(Clone)#2".
    Run("click TowerItem(Clone)" + (item > 1 ? "#" + item : ""));
    // The last tower under Towers is taken to be the one just built.
    return Host.Find("Towers").GetComponentsInChildren<TowerBase>().Last();
  }

  /// <summary>A tower of design 0 at `level`, paid from plenty of energy, with the first wave sent.</summary>
  static TowerBase Tower(int level, string element, params string[] modules) {
    StartBattle(0, element, modules);
    // With 10000 energy, the build and every level-up are paid for.
    EnergyGenerator.Link.Energy = 10000;
    TowerBase tower = Build(1, 1);
    while (tower.MyLevel < level)
      tower.LevelUp();
    Run("call GameSceneButtons ForceButtonClick");
    return tower;
  }

  static bool RunUntil(Func<bool> done, float seconds) {
    // The condition is checked before each frame and once more after the last, so a condition that
    // already holds returns at once without stepping.
    for (float t = 0; t < seconds; t += Engine.FrameSeconds) {
      if (done())
        return true;
      Engine.Frame();
    }
    return done();
  }

  static UnitBase[] Units() {
    // FindObjectsOfType returns only active objects; units at 0 HP or below are dropped as dead.
    return UnityEngine.Object.FindObjectsOfType<UnitBase>().Where(u => u.myTarget.HP > 0).ToArray();
  }

  static UnitBase HitUnit() {
    // The first living unit below full HP is taken as one a tower has hit.
    return Units().FirstOrDefault(u => u.myTarget.HP < u.myTarget.MaxHP);
  }

  [Fact]
  public void BuildMenuOffersDesignsWithBasisAndBuildsWhenEnergySuffices() {
    StartBattle(0);
    string menu = Run("click DropArea_1") + Run("show BuildGrid");
    // Two of the nine designs have a basis: Arrows (50) and Laser (60); energy 90.
    Assert.Equal(2, menu.Split("TowerItem(Clone)").Length - 1);
    Assert.Contains("CostLabel: \"50\"", menu);
    Assert.Contains("CostLabel: \"60\"", menu);

    // Arrows costs 50, which takes energy from 90 to 40.
    Run("click TowerItem(Clone)");
    Assert.Contains("EnergyLabel: \"40\"", Run("show Energy"));
    DropArea area = Host.Find("DropArea_1").GetComponent<DropArea>();
    Assert.True(area.IsObstacle);
    Assert.False(area.Availiable);
    TowerBase tower = Host.Find("Towers").GetComponentInChildren<TowerBase>();
    Assert.Equal("Arrows", tower.MyPrototype.MyBasis.name);
    Assert.Equal(tower.transform.position, area.transform.position);

    // 40 left: both designs greyed; a click on the Laser builds nothing.
    Run("click DropArea_2");
    // With 40 energy both items are unaffordable, and their colliders are disabled.
    Assert.All(Host.Find("BuildGrid").GetComponentsInChildren<BoxCollider>(), c => Assert.False(c.enabled));
    Run("click TowerItem(Clone)#2");
    Assert.Contains("EnergyLabel: \"40\"", Run("show Energy"));
    Assert.Single(Host.Find("Towers").GetComponentsInChildren<TowerBase>());
  }

  [Fact]
  public void TowerShootsUnitsInRangeAndEarnsEnergyFromHits() {
    TowerBase tower = Tower(2, "Fire", "EnergyOnHit_1");
    float energy = EnergyGenerator.Link.Energy;
    Assert.True(RunUntil(() => HitUnit() != null, 15), "no unit was hit");
    UnitBase unit = HitUnit();
    // Arrows level 2: 10 * (1 + 0.1 fire + 0.2 step) = 13 a shot; grunts have no shield.
    Assert.Equal(0f, (unit.myTarget.MaxHP - unit.myTarget.HP) % 13f, 3);
    Assert.True(EnergyGenerator.Link.Energy > energy, "hits gave no energy");
  }

  [Fact]
  public void RocketFliesAlongItsOwnForwardBeforeHoming() {
    StartBattle(0);
    Run("call GameSceneButtons ForceButtonClick");
    Assert.True(RunUntil(() => Units().Length > 0, 10));
    // The template is found while inactive, copied and activated, so the copy runs on its own.
    GameObject copy = UnityEngine.Object.Instantiate(Host.Find("RocketProjectile", true));
    copy.SetActive(true);
    Transform start = new GameObject("Start").transform;
    // A yaw of 90 points the start transform's forward along +x.
    start.rotation = Quaternion.Euler(0, 90, 0);
    copy.GetComponent<RocketTowerProjectile>().Init(Units()[0].myTarget, ElementType.None, start);
    Engine.Frame();
    Vector3 moved = copy.transform.position - start.position;
    // After one frame the rocket has moved along +x with no z drift, following the start's forward
    // rather than heading for the target.
    Assert.True(moved.x > 0 && Mathf.Abs(moved.z) < 0.001f, moved.ToString());
  }

  [Fact]
  public void TowerPanelShowsStatsUpgradesAndSells() {
    StartBattle(0);
    Build(1, 1);
    // The drop-area click started the panel's 0.3 s fade-out; a click after it opens the panel.
    Run("wait 0.5");
    string panel = Run("click Arrows(Clone)") + Run("show TowerPanel");
    Assert.Contains("LevelLabel: \"LEVEL 1\"", panel);
    // Level 1 shows base damage 10 plus a green +2, an upgrade cost of 30 and a sell price of 50.
    Assert.Contains("DamageLabel: \"DAMAGE 10[33FFB7]+2\"", panel);
    Assert.Contains("UpgradeCostLabel: \"30\"", panel);
    Assert.Contains("SellCostLabel: \"50\"", panel);

    panel = Run("call TowerPanel LevelUpClick") + Run("show TowerPanel");
    Assert.Contains("LevelLabel: \"LEVEL 2\"", panel);
    // Upgrading costs 30 (40 → 10).
    Assert.Contains("EnergyLabel: \"10\"", Run("show Energy"));
    // Level 2 opens the first module slot; 40 is more than the 10 left.
    Assert.Contains("DAMAGE 12", panel);
    Assert.Contains("UpgradeButton [button_inactive]", panel);

    Run("call TowerPanel SellClick");
    Run("wait 1");
    // Selling refunds both payments, 50 + 30, so energy returns from 10 to 90 and the drop area is
    // free again.
    Assert.Contains("EnergyLabel: \"90\"", Run("show Energy"));
    Assert.Empty(Host.Find("Towers").GetComponentsInChildren<TowerBase>());
    Assert.True(Host.Find("DropArea_1").GetComponent<DropArea>().Availiable);
  }

  [Fact]
  public void ShieldGeneratorMakesUnitsNearItImmortalForAWhile() {
    StartBattle(3);
    Buff shield = null;
    Func<bool> shielded = () => {
      // Each frame of the predicate re-sends the wave button and, while time is stopped, clicks
      // TowerHelper.
      Run("call GameSceneButtons ForceButtonClick");
      if (Time.timeScale == 0)
        Run("call TowerHelper Click");
      // A shield buff with under a second left is one that was applied recently.
      shield = UnityEngine.Object.FindObjectsOfType<Buff>().FirstOrDefault(b => b.Tag == BuffTag.Immortality && b.TimeLeft < 1);
      return shield != null;
    };
    Assert.True(RunUntil(shielded, 60), "no unit was shielded");
    ITarget unit = shield.GetComponent<UnitBase>().myTarget;
    // The shielded unit cannot be attacked, and direct damage leaves its HP unchanged.
    Assert.False(unit.EnabledToAttack);
    float hp = unit.HP;
    unit.TakeDamage(10, DamageType.NORMAL);
    Assert.Equal(hp, unit.HP);
  }

  [Theory]
  [InlineData(2, 14.4f, new[] { "DamageUp_1" })]
  // A working LevelUp raises DamageUp to level 2 (+25%): level 4 steps give 16.
  [InlineData(4, 20f, new[] { "DamageUp_1", "LevelUp_1" })]
  [InlineData(3, 16.8f, new[] { "DamageUp_1", "LevelUp_1" })]
  public void StaticBonusesAndLevelUpSetTheDamage(int level, float damage, string[] modules) {
    // Damage is the level's base multiplied by the bonus. Level 2: 12 × 1.2 = 14.4. Level 3: 14 ×
    // 1.2 = 16.8, so LevelUp in slot 2 adds nothing yet. Level 4: 16 × 1.25 = 20.
    TowerBase tower = Tower(level, "None", modules);
    Assert.Equal(damage, tower.MyAttackers[0].Damage, 3);
  }

  [Theory]
  [InlineData("None", 12f)]
  [InlineData("Water", 18f)]
  [InlineData("Fire", 6.5f)]
  public void ShieldTakesTheHitScaledByItsElement(string element, float shieldLoss) {
    Tower(2, element);
    Func<bool> hit = () => {
      foreach (UnitBase u in Units())
        if (u.myTarget.HP == u.myTarget.MaxHP && ((UnitTarget)u.myTarget).MaxShield == 0) {
          UnitTarget t = (UnitTarget)u.myTarget;
          t.MyElement = Kit.Asset<Element>("Elements/Fire");
          t.MaxShield = t.Shield = 100;
        }
      return Units().Any(u => ((UnitTarget)u.myTarget).Shield < 100);
    };
    Assert.True(RunUntil(hit, 15));
    UnitTarget target = (UnitTarget)Units().First(u => ((UnitTarget)u.myTarget).Shield < 100).myTarget;
    // A level 2 hit of 12 takes 12 shield with no element, 18 with Water and 6.5 with Fire; HP
    // stays full.
    Assert.Equal(100 - shieldLoss, target.Shield, 3);
    Assert.Equal(target.MaxHP, target.HP);
  }

  [Fact]
  public void SlowOnHitSlowsTheUnitUntilItsBuffEnds() {
    Tower(2, "None", "SlowOnHit_1");
    Assert.True(RunUntil(() => HitUnit() != null, 15));
    UnitBase unit = HitUnit();
    // It outlives the tower's range, so the slow runs out.
    ((UnitTarget)unit.myTarget).HP = 1000;
    IMovement move = unit.GetComponent<IMovement>();
    // Exactly one buff of the SlowOnHit type must be on the unit.
    Buff slow = unit.GetComponents<Buff>().Single(b => b.BuffType == typeof(SlowOnHit));
    // A 20% slow: 2.5 × 0.8 = 2.0.
    Assert.Equal(2.5f * 0.8f, move.MoveSpeed, 3);
    // The destroyed buff compares equal to null through Unity's ==, and speed is back at 2.5.
    Assert.True(RunUntil(() => slow == null, 10));
    Assert.Equal(2.5f, move.MoveSpeed, 3);
  }

  [Fact]
  public void KillsGiveEnergyAndHurtNeighboursThroughKillModules() {
    Tower(4, "None", "EnergyOnKill_1", "AOEDamageOnKill_1");
    // At least two attackable units are needed, so that one can serve as the neighbour.
    Assert.True(RunUntil(() => HitUnit() != null && Units().Count(u => u.myTarget.EnabledToAttack) > 1, 15));
    UnitBase unit = HitUnit();
    UnitBase neighbour = Units().First(u => u != unit && u.myTarget.EnabledToAttack);
    ((UnitTarget)unit.myTarget).HP = 1;
    float energy = EnergyGenerator.Link.Energy;
    // The neighbour is held one unit to the right every frame, so it stays inside the kill blast.
    Assert.True(RunUntil(() => { neighbour.transform.position = unit.transform.position + Vector3.right; return unit.myTarget.HP <= 0; }, 2));
    // Grunt: 5 energy, +50% from EnergyOnKill; 10% of its 60 HP hits the unit beside it.
    Assert.Equal(energy + 7.5f, EnergyGenerator.Link.Energy, 3);
    // Level 4 hits deal 16 each, so a remainder of 6 is the blast's 10% of 60 HP.
    Assert.Equal(6f, (neighbour.myTarget.MaxHP - neighbour.myTarget.HP) % 16f, 3);
  }

  [Fact]
  public void BaseBonusesWorkFromTheTower() {
    // Level 4 works the first two slots.
    TowerBase tower = Tower(4, "None", "Income_1", "DamageHeatUp_1");
    // Income: 60 (next level cost) * 0.3 * 0.0333 = 0.6 energy a second.
    float energy = EnergyGenerator.Link.Energy;
    // At 0.6 energy a second, 2 seconds should give about 1.2, within 1.1 to 1.3.
    Engine.Run(2f);
    Assert.InRange(EnergyGenerator.Link.Energy - energy, 1.1f, 1.3f);
    // Heat-up: every attack adds 4% of the base damage, up to five stacks for 3 s each.
    IAttackerInfo attacker = tower.MyAttackers[0];
    // Five stacks of 4% bring damage to 1.2 times the base.
    Assert.True(RunUntil(() => attacker.Damage > tower.BaseDamage * 1.199f, 20));
    Assert.Equal(tower.BaseDamage * 1.2f, attacker.Damage, 3);
    // Each stack is its own Buff component, so there are 5.
    Assert.Equal(5, tower.GetComponents<Buff>().Length);
  }

  [Fact]
  public void BuffStacksUpToItsLimitAndRefreshesTheOneClosestToItsEnd() {
    TowerBase tower = Tower(1, "None");
    Assert.NotNull(Buff.AddBuff(tower, tower, typeof(Fear), 1f, 2));
    // The stack limit is 2, and a 1 s and a 2 s Fear are both added.
    Buff longer = Buff.AddBuff(tower, tower, typeof(Fear), 2f, 2);
    // A third Fear at the limit returns null but refreshes the stack closest to its end, taking
    // the 1 s one to 1.5 s.
    Assert.Null(Buff.AddBuff(tower, tower, typeof(Fear), 1.5f, 2));
    Buff[] buffs = tower.GetComponents<Buff>();
    Assert.Equal(new[] { 1.5f, 2f }, buffs.Select(b => b.TimeLeft).OrderBy(t => t));
    // Infest with a limit of 0 is still added.
    Assert.NotNull(Buff.AddBuff(tower, tower, typeof(Infest), 1f, 0));
    bool ended = false;
    longer.OnEnd += () => ended = true;
    // After 2.1 s the 2 s Fear has ended and raised OnEnd, and no buffs remain.
    Engine.Run(2.1f);
    Assert.True(ended);
    Assert.Empty(tower.GetComponents<Buff>());
  }
}
