/*
 * Builds one battle level in code from a level name, assembling a scene's worth of objects and
 * components. Build finds the mission by its LevelName, creates four roots inactive (prefabs,
 * level, managers, UI) and fills them through the builder methods below using Kit.Go and Kit.Add.
 * It then activates only the level, managers and UI roots, so components wake with their fields
 * already set; the prefab root stays inactive and holds templates. Builders pass objects to each
 * other: the exit Watcher goes to EnemyWatcher, the path and spawn point go to UnitPoolSpawner,
 * the tower prefabs go to the build menu, and the first drop area goes to the tutorial. The
 * mission's Level and CountSoul decide the unit pool level, the level-one tutorial features and
 * the number of souls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The battle scene of a mission's level, as the level's scene file would hold it: the level
/// geometry (entrance, path, core with its souls, exit, drop areas), the managers, the battle UI,
/// the unit and tower prefabs and the decorations. Art is blank placeholders. What happens in the
/// battle is the game's own code in src/.
/// </summary>
public static class BattleScene
{
  /// <summary>Layer of the units' colliders: the towers search mask 512.</summary>
  public const int UnitLayer = 9;

  /// <summary>
  /// The PathShower also starts here, and units leaving SpawnPos at z 45 cross this position on
  /// their way in.
  /// </summary>
  static readonly Vector3 EntrancePos = new Vector3(0, 0, 40);
  /// <summary>Units come out behind the entrance zone (the spawner zone makes them attackable on the way in);
  /// carriers leave through it to the exit beyond, behind the black shield again.</summary>
  static readonly Vector3 SpawnPos = new Vector3(0, 0, 45);
  /// <summary>
  /// Exit lies beyond the spawn point, at z 48. It is reachable only through the link the core
  /// point makes to it in Build, not as part of the Points list.
  /// </summary>
  static readonly Vector3 ExitPos = new Vector3(0, 0, 48);
  static readonly Vector3 CorePos = Vector3.zero;

  /// <summary>
  /// Each name becomes a tower prefab of that name, and the names also choose the tower's parts:
  /// "Arrows" gets gatling data, names starting with "Gauss" (Gauss, GaussPremium) get plasma
  /// charges and the gauss projectile, and names starting with "Rocket" (Rocket, RocketPremium) get
  /// the rocket projectile. The list order is the order of the prefabs handed to the build menu.
  /// </summary>
  static readonly string[] BasisNames = { "Arrows", "Laser", "Rocket", "Disruptor", "Gauss", "Mortar", "GaussPremium", "LaserPremium", "RocketPremium" };

  public static void Build(string levelName)
  {
    // Kit.Assets sorts by name with ordinal comparison, and the loop does not break on a match. If
    // two missions share a LevelName, the last one in name order wins.
    List<Mission> missions = Kit.Assets<Mission>("Missions");
    Mission mission = null;
    foreach (Mission m in missions)
      if (m.LevelName == levelName)
        mission = m;
    // With no matching mission the level is 1, which also turns on the level-one help window and
    // the first-game tutorial in BuildUi.
    int level = mission != null ? mission.Level : 1;

    // Runs before any root is activated, so the hp bar resource already exists when unit visuals
    // wake.
    RegisterHpBar();

    // All four roots start inactive, so components added beneath them get no Awake or OnEnable
    // until Kit.Activate at the end. Prefabs is never passed to Activate, which keeps the
    // templates dormant.
    GameObject prefabs = Kit.Go("Prefabs", null, false);
    GameObject world = Kit.Go("Level", null, false);
    GameObject managers = Kit.Go("Managers", null, false);
    GameObject ui = Kit.Go("UI Root", null, false);

    // ---- level geometry ----
    GameObject cam = Kit.Go("Main Camera", world);
    // The MainCamera tag is what lets Camera.main find this camera.
    cam.tag = "MainCamera";
    cam.transform.position = new Vector3(0, 40, -10);
    Kit.Add<Camera>(cam);

    Kit.Go("UnitsMap", world);

    GameObject entrance = Kit.Go("Entrance", world);
    entrance.transform.position = EntrancePos;
    // The trigger has a radius of 3 around z 40, so units walking from the spawn at z 45 pass
    // through it between z 43 and z 37.
    Kit.Add<SphereCollider>(entrance, new { m_Radius = 3f, m_IsTrigger = true });
    Kit.Add<SpawnerUnitActivator>(entrance);
    GameObject spawn = Kit.Go("SpawnPoint", world);
    spawn.transform.position = SpawnPos;

    GameObject exit = Kit.Go(Path.ExitName, world);
    exit.transform.position = ExitPos;
    // The exit point carries the StandardWay type; the path points and the core point keep the
    // PathPoint default.
    PathPoint exitPoint = Kit.Add<PathPoint>(exit, new { type = PathPointType.StandardWay });
    Kit.Add<SphereCollider>(exit, new { m_Radius = 1.5f, m_IsTrigger = true });
    // This watcher on the exit trigger is handed to EnemyWatcher in the managers section.
    Watcher exitWatcher = Kit.Add<Watcher>(exit);

    GameObject pathGo = Kit.Go("Path", world);
    List<PathPoint> points = new List<PathPoint>();
    // The three waypoints zigzag across x (0, 6, -6) while z falls from 30 to 10, between the
    // entrance and the core at the origin.
    Vector3[] pointPositions = { new Vector3(0, 0, 30), new Vector3(6, 0, 20), new Vector3(-6, 0, 10) };
    for (int i = 0; i < pointPositions.Length; i++)
    {
      GameObject p = Kit.Go("PathPoint_" + (i + 1), pathGo);
      p.transform.position = pointPositions[i];
      points.Add(Kit.Add<PathPoint>(p));
    }

    GameObject core = Kit.Go(Path.CoreName, world);
    core.transform.position = CorePos;
    PathPoint corePoint = Kit.Add<PathPoint>(core);
    Kit.Add<SphereCollider>(core, new { m_Radius = 1f, m_IsTrigger = true });
    // The core is appended last, so Points reads PathPoint_1, PathPoint_2, PathPoint_3, Core.
    points.Add(corePoint);
    // Links each point to the next one; the i + 1 < Count test stops at the core. With four points
    // this makes three links: 1→2, 2→3, 3→Core.
    for (int i = 0; i + 1 < points.Count; i++)
      points[i].AddPathPoint(points[i + 1]);
    // This extra link from the core to the exit is the only way onward from the core; the exit
    // itself is stored as Path.Exit, separate from Points.
    corePoint.AddPathPoint(exitPoint);
    Path path = Kit.Add<Path>(pathGo, new { Points = points, Exit = exitPoint });

    // Without a mission, 10 souls are placed. A count of 0 places none, so BuildSoul's division by
    // count never runs with zero.
    int souls = mission != null ? mission.CountSoul : 10;
    for (int i = 0; i < souls; i++)
      BuildSoul(core, i, souls);

    // The first drop area is kept as the anchor for the drop area tooltip of the first-game
    // tutorial.
    GameObject firstArea = BuildDropAreas(world);
    BuildDecorations(world);

    // ---- prefabs (kept under an inactive root, as assets are) ----
    GameObject unitPrefab = BuildUnitPrefab(prefabs);
    List<GameObject> towerPrefabs = BuildTowerPrefabs(prefabs);

    // ---- managers ----
    MissionManager missionManager = Kit.Add<MissionManager>(Kit.Go("MissionManager", managers));
    // The manager receives the whole name-sorted mission list, not only the mission matched above.
    missionManager.listMission = missions;
    BuildAssetManager(managers);
    Kit.Add<EnemyWatcher>(Kit.Go("EnemyWatcher", managers), new { watcher = exitWatcher });
    Kit.Add<PriorityGenerator>(Kit.Go("PriorityGenerator", managers));
    Kit.Add<EffectsVisualManager>(Kit.Go("EffectsVisualManager", managers));
    Kit.Add<TimeScaleController>(Kit.Go("TimeScaleController", managers));
    // The spawner gets the unit template from the inactive prefab root, the spawn transform at z
    // 45, the built path and the mission level.
    Kit.Add<UnitPoolSpawner>(Kit.Go("UnitPoolSpawner", managers), new
    {
      unitPrefab = unitPrefab,
      spawnPoint = spawn.transform,
      path = path,
      level = level
    });
    // Built towers are parented here; the transform is passed to TowerCreatorView as towersParent.
    GameObject towers = Kit.Go("Towers", managers);

    // The path preview walks from the entrance to the core and over again.
    GameObject shower = Kit.Go("PathShower", managers);
    // The preview agent starts at the entrance; showExit is false, so the preview is set not to
    // show the exit part.
    shower.transform.position = EntrancePos;
    NavMeshAgent showerAgent = Kit.Add<NavMeshAgent>(shower);
    Kit.Add<SphereCollider>(shower, new { m_Radius = 0.5f, m_IsTrigger = true });
    Kit.Add<PathShower>(shower, new { agent = showerAgent, showExit = false, particleSystem = Kit.Go("PathParticles", shower) });

    // ---- UI ----
    BuildUi(ui, prefabs, towers.transform, towerPrefabs, level, firstArea);

    // The roots are activated in this order, so components under the level wake before the
    // managers, and the managers before the UI.
    Kit.Activate(world, managers, ui);
  }

  /// <summary>
  /// The bar DefaultUnitVisual loads from "Models\hpBar": an HPBarController scaling its fill.
  /// </summary>
  static void RegisterHpBar()
  {
    // Returns early when the resource already loads, so calling Build again does not register a
    // second bar.
    if (Resources.Load<GameObject>("Models/hpBar") != null)
      return;
    // The bar is built inactive so that HPBarController does not wake before its fill field is
    // set. It is activated once it is complete and only then registered.
    GameObject bar = Kit.Go("hpBar", null, false);
    GameObject fill = Kit.Go("Fill", bar);
    Kit.Add<SpriteRenderer>(fill);
    Kit.Add<HPBarController>(bar, new { fill = fill.transform });
    bar.SetActive(true);
    Resources.RegisterPrefab("Models/hpBar", bar);
  }

  /// <summary>
  /// Places one soul as a child of the core, on a circle of radius 0.5 evenly divided by count.
  /// </summary>
  static void BuildSoul(GameObject core, int index, int count)
  {
    GameObject soul = Kit.Go("Soul_" + (index + 1), core);
    // The angle is index times 2π over count. With 10 souls, index 3 gives 0.6π (108°), so the
    // soul sits at local (-0.155, 0, 0.476).
    float angle = index * Mathf.PI * 2 / count;
    soul.transform.localPosition = new Vector3(Mathf.Cos(angle) * 0.5f, 0, Mathf.Sin(angle) * 0.5f);
    BoxCollider box = Kit.Add<BoxCollider>(soul, new { m_Size = new Vector3(2, 2, 2), m_IsTrigger = true });
    Watcher watcher = Kit.Add<Watcher>(soul);
    GameObject bulb = Kit.Go("Bulb", soul);
    GameObject portal = Kit.Go("Portal", soul);
    GameObject explosion = Kit.Go("Explosion", soul, false);
    // SoulAI gets its own Animator, the 2×2×2 trigger box and watcher, the bulb and portal
    // children, and an explosion child that starts inactive.
    Kit.Add<SoulAI>(soul, new
    {
      animator = Kit.Add<Animator>(soul),
      BoxCollider = box,
      watcher = watcher,
      FollowHeight = new Vector3(0, 2, 0),
      Bulb = bulb,
      Portal = portal,
      Explosion = explosion
    });
  }

  /// <summary>
  /// Drop areas beside the path; each locks a grid point of its own. A path blocker sits on the path.
  /// </summary>
  static GameObject BuildDropAreas(GameObject world)
  {
    GameObject zones = Kit.Go("DropAreas", world);
    // Six buildable spots sit beside the zigzag path; none of them lies on a path segment.
    Vector3[] places = {
      new Vector3(4, 0, 30), new Vector3(-4, 0, 28), new Vector3(10, 0, 18),
      new Vector3(2, 0, 18), new Vector3(-10, 0, 10), new Vector3(-2, 0, 8)
    };
    for (int i = 0; i < places.Length; i++)
      BuildDropArea(zones, "DropArea_" + (i + 1), places[i], false);
    // The blocker at (3, 0, 25) is the midpoint of the segment from PathPoint_1 (0, 30) to
    // PathPoint_2 (6, 20), so it sits on the path itself.
    BuildDropArea(zones, "PathBlocker_1", new Vector3(3, 0, 25), true);
    // The controller is added after every area and the blocker exist under the DropAreas object.
    Kit.Add<DropZonesController>(zones);
    // Children keep their creation order, so child 0 is DropArea_1 at (4, 0, 30).
    return zones.transform.GetChild(0).gameObject;
  }

  static void BuildDropArea(GameObject parent, string name, Vector3 position, bool blocker)
  {
    GameObject area = Kit.Go(name, parent);
    area.transform.position = position;
    // This is a flat, non-trigger box of 2 × 0.2 × 2.
    Kit.Add<BoxCollider>(area, new { m_Size = new Vector3(2, 0.2f, 2) });
    NavMeshObstacle obstacle = Kit.Add<NavMeshObstacle>(area);
    // The obstacle starts disabled, so it does not affect the nav mesh until something enables it.
    obstacle.enabled = false;
    GameObject cell = Kit.Go("Cell", area);
    PathPoint lockPoint = Kit.Add<PathPoint>(cell);
    SpriteRenderer[] sprites = new SpriteRenderer[4];
    for (int i = 0; i < sprites.Length; i++)
      sprites[i] = Kit.Add<SpriteRenderer>(Kit.Go("Ring_" + i, area));
    GameObject ps = Kit.Go("SelectEffect", area, false);
    // Both component types receive this same field set. Each one needs fields or settable
    // properties named lockPathPoint, ps and sprites, or Kit.Set throws ArgumentException.
    object fields = new { lockPathPoint = lockPoint, ps = ps, sprites = sprites };
    if (blocker)
      Kit.Add<PathBlockerDropArea>(area, fields);
    else
      Kit.Add<DropArea>(area, fields);
  }

  static void BuildDecorations(GameObject world)
  {
    GameObject decor = Kit.Go("Decorations", world);

    GameObject lamp = Kit.Go("CoreLight", decor);
    Light light = Kit.Add<Light>(lamp);
    Kit.Add<LightIntensivity>(lamp, new { light = light, min = 0.5f, max = 1.5f, time = 2f });

    GameObject wall = Kit.Go("WallLamps", decor);
    SpriteRenderer lamp1 = Kit.Add<SpriteRenderer>(Kit.Go("Lamp1", wall));
    SpriteRenderer lamp2 = Kit.Add<SpriteRenderer>(Kit.Go("Lamp2", wall));
    Kit.Add<WallLamps>(wall, new { lamp1 = lamp1, lamp2 = lamp2, quantity = 3, maxAlpha = 1f });

    Kit.Add<SpinOverTime>(Kit.Go("Fan", decor), new { RotationSpeed = 5f });

    GameObject glow = Kit.Go("CoreGlow", decor);
    SpriteRenderer glowSprite = Kit.Add<SpriteRenderer>(glow);
    Kit.Add<TransparencyChange>(glow, new { minTransparency = 20, maxTransparency = 80, loopTime = 2f, spriteToChange = glowSprite });

    GameObject speedBlock = Kit.Go("SpeedBlock", decor);
    List<SpriteRenderer> arrows = new List<SpriteRenderer>();
    List<GameObject> glows = new List<GameObject>();
    for (int i = 0; i < 3; i++)
    {
      arrows.Add(Kit.Add<SpriteRenderer>(Kit.Go("Arrow_" + i, speedBlock)));
      glows.Add(Kit.Go("Glow_" + i, speedBlock, false));
    }
    Kit.Add<SpeedBlockVisualEffect>(speedBlock, new { spriteList = arrows, glowList = glows });

    GameObject pump = Kit.Go("SteamPump", decor);
    Kit.Add<SteamPump>(pump, new { ps = Kit.Add<ParticleSystem>(Kit.Go("Steam", pump)) });

    Kit.Add<CameraAutoFacing>(Kit.Go("CoreSign", decor));

    GameObject env = Kit.Go("Environment", decor);
    // Each material is shared. Wall_1 and Wall_2 use one wall material, and the combiner is given
    // the same three instances.
    Material wallMat = new Material(Shader.Find("Standard")) { name = "Walls" };
    Material groundMat = new Material(Shader.Find("Standard")) { name = "Ground" };
    Material groundNonMat = new Material(Shader.Find("Standard")) { name = "GroundNon" };
    AddMesh(env, "Wall_1", wallMat);
    AddMesh(env, "Wall_2", wallMat);
    AddMesh(env, "Ground_1", groundMat);
    AddMesh(env, "Ground_2", groundNonMat);
    GameObject combined = Kit.Go("Combined", decor);
    // The combiner gets one target MeshFilter and one material per group, plus the Environment
    // root holding the source meshes; ShouldCombine is false.
    Kit.Add<MeshComineScript>(combined, new
    {
      WallsCombinedMeshFilter = Kit.Add<MeshFilter>(Kit.Go("CombinedWalls", combined)),
      GroundCombinedMeshFilter = Kit.Add<MeshFilter>(Kit.Go("CombinedGround", combined)),
      GroundNonCombinedMeshFilter = Kit.Add<MeshFilter>(Kit.Go("CombinedGroundNon", combined)),
      Wallsmaterial = wallMat,
      GroundMaterial = groundMat,
      GroundNonMat = groundNonMat,
      Enviroment = env,
      ShouldCombine = false
    });

    GameObject view = Kit.Go("ViewZone", decor);
    Kit.Add<ViewRelay>(view, new { ColliderOfView = Kit.Add<CapsuleCollider>(view, new { m_Radius = 1f, m_IsTrigger = true }) });
  }

  static void AddMesh(GameObject parent, string name, Material material)
  {
    GameObject go = Kit.Go(name, parent);
    // Each environment piece gets a new, empty Mesh and the shared material of its group.
    Kit.Add<MeshFilter>(go).sharedMesh = new Mesh();
    Kit.Add<MeshRenderer>(go).sharedMaterial = material;
  }

  /// <summary>
  /// The enemy: Unit (UnitBase, UnitTarget, PathMovement, NavMeshAgent, collider on layer 9) /
  /// VisualRoot / Visual (DefaultUnitVisual with one model per ModelEnum kind, the shields and the
  /// death effect).
  /// </summary>
  static GameObject BuildUnitPrefab(GameObject prefabs)
  {
    GameObject unit = Kit.Go("Unit", prefabs);
    // The layer goes on the root, where the capsule collider sits.
    unit.layer = UnitLayer;
    Kit.Add<NavMeshAgent>(unit, new { m_Radius = 0.5f });
    Kit.Add<CapsuleCollider>(unit, new { m_Radius = 0.5f, m_Height = 2f });
    UnitTarget unitTarget = Kit.Add<UnitTarget>(unit);
    Kit.Add<PathMovement>(unit);
    GameObject visualRoot = Kit.Go("VisualRoot", unit);
    GameObject visual = Kit.Go("Visual", visualRoot);

    // These three materials are shared by all thirteen models rather than created per model.
    Material defaultMat = new Material(Shader.Find("Standard")) { name = "UnitDefault" };
    Material slowMat = new Material(Shader.Find("Standard")) { name = "UnitSlow" };
    Material whiteMat = new Material(Shader.Find("Standard")) { name = "UnitHit" };
    string[] models = { "Default", "BigBoss", "SmallBoss", "FastBoss", "Fast", "Default2", "SemiFast", "LaserResist",
      "RocketDisabler", "Hydra", "Minion", "TowerDisabler", "Paladin" };
    Dictionary<string, UnitModelData> data = new Dictionary<string, UnitModelData>();
    List<MeshRenderer> renderers = new List<MeshRenderer>();
    foreach (string model in models)
    {
      // Only the "Default" model starts active, matching CurrentModelData and currentModel below.
      GameObject m = Kit.Go("Model_" + model, visual, model == "Default");
      MeshRenderer r = Kit.Add<MeshRenderer>(m);
      r.sharedMaterial = defaultMat;
      renderers.Add(r);
      // The dictionary is keyed by model name and every key is read when DefaultUnitVisual is set
      // up below. Dropping a name from models throws KeyNotFoundException there.
      data[model] = Kit.Add<UnitModelData>(m, new
      {
        DefaultMaterial = defaultMat,
        SlowMaterial = slowMat,
        UnknownMaterial = whiteMat,
        renderers = new[] { r }
      });
      // The paladin carries the shield generator: units inside its sphere turn immortal in turns.
      if (model == "Paladin")
      {
        Kit.Add<SphereCollider>(m, new { m_Radius = 5f, m_IsTrigger = true });
        // The shield activator's target is the UnitTarget on the unit root, not on the model
        // object.
        Kit.Add<ShieldActivator>(m, new { watcher = Kit.Add<SimpleWatcher>(m), myTarget = unitTarget });
      }
    }
    GameObject slow = Kit.Go("SlowEffect", visual);
    Kit.Add<SlowEffectVisual>(slow, new { mPs = new[] { Kit.Add<ParticleSystem>(slow) } });

    DefaultUnitVisual unitVisual = Kit.Add<DefaultUnitVisual>(visual, new
    {
      FireShield = Kit.Go("FireShield", visual, false),
      WaterShield = Kit.Go("WaterShield", visual, false),
      EarthShield = Kit.Go("EarthShield", visual, false),
      AirShield = Kit.Go("AirShield", visual, false),
      BlackShield = Kit.Go("BlackShield", visual, false),
      HpCanvas = Kit.Go("HpCanvas", visualRoot).transform,
      dieObject = Kit.Go("DieEffect", visual, false),
      effectObject = Kit.Go("Effect", visual, false),
      DefaultModel = data["Default"],
      BigBossModel = data["BigBoss"],
      SmallBossModel = data["SmallBoss"],
      FastBossModel = data["FastBoss"],
      FastModel = data["Fast"],
      Default2Model = data["Default2"],
      SemiFastModel = data["SemiFast"],
      LaserResistModel = data["LaserResist"],
      RocketDisabler = data["RocketDisabler"],
      HydraModel = data["Hydra"],
      MinionModel = data["Minion"],
      TowerDisabler = data["TowerDisabler"],
      Paladin = data["Paladin"],
      CurrentModelData = data["Default"],
      currentModel = data["Default"].gameObject,
      attackPoint = Kit.Go("AttackPoint", visual).transform
    });
    // MeshRendererList is assigned directly after Add rather than through the field object, and it
    // holds all thirteen renderers.
    unitVisual.MeshRendererList = renderers;
    // visualtStartPosition points at VisualRoot, the parent of Visual and of HpCanvas.
    Kit.Add<UnitBase>(unit, new { visualtStartPosition = visualRoot.transform, _myObjectType = ObjectType.UNIT });
    return unit;
  }

  /// <summary>
  /// One tower prefab per basis, named as the basis: TowerBase with its AI and attacker, and a
  /// model with the attack visual (gatling data, plasma charges, rockets or gauss shots).
  /// </summary>
  static List<GameObject> BuildTowerPrefabs(GameObject prefabs)
  {
    // A single rocket projectile and a single gauss projectile are built and shared by every tower
    // that uses them.
    RocketTowerProjectile rocket = BuildRocket(prefabs);
    GaussTowerProjectile gauss = BuildGauss(prefabs);
    List<GameObject> result = new List<GameObject>();
    foreach (string basis in BasisNames)
    {
      GameObject tower = Kit.Go(basis, prefabs);
      Kit.Add<BoxCollider>(tower, new { m_Size = new Vector3(2, 2, 2) });
      Kit.Add<BasicAI>(tower);
      Kit.Add<ModuleAttacker>(tower);
      GameObject model = Kit.Go("Model", tower);
      GameObject firePoint = Kit.Go("FirePoint", model);
      // The fire point sits 2 units above the model origin and also serves as the gatling
      // LookPoint.
      firePoint.transform.localPosition = new Vector3(0, 2, 0);
      ModelData modelData;
      // Of the nine bases, "Arrows" gets GatlingData with five inactive explosions, the two
      // "Gauss" names get PlasmaModelData, and the other six get plain ModelData.
      if (basis == "Arrows")
      {
        GameObject explosions = Kit.Go("Explosions", model, false);
        GameObject[] boom = new GameObject[5];
        for (int i = 0; i < boom.Length; i++)
          boom[i] = Kit.Go("Explosion_" + i, explosions, false);
        modelData = Kit.Add<GatlingData>(model, new
        {
          originBulletCaseLeft = Kit.Go("BulletCaseLeft", model, false),
          originBulletCaseRight = Kit.Go("BulletCaseRight", model, false),
          originExplosion = boom,
          AttackTrigger = "Attack",
          LookPoint = firePoint.transform
        });
      }
      else if (basis.StartsWith("Gauss"))
        modelData = Kit.Add<PlasmaModelData>(model, new
        {
          noneCharge = BuildCharge(model, "NoneCharge"),
          fireCharge = BuildCharge(model, "FireCharge"),
          waterCharge = BuildCharge(model, "WaterCharge"),
          airCharge = BuildCharge(model, "AirCharge"),
          earthCharge = BuildCharge(model, "EarthCharge")
        });
      else
        modelData = Kit.Add<ModelData>(model);
      // The rocket prefab is set only for Rocket and RocketPremium, and the gauss prefab only for
      // Gauss and GaussPremium; every other tower gets null for both.
      Kit.Add<TowerAttackVisual>(model, new
      {
        firePoint = firePoint.transform,
        rocketPrefab = basis.StartsWith("Rocket") ? rocket : null,
        gaussPrefab = basis.StartsWith("Gauss") ? gauss : null,
        modelData = modelData,
        animator = Kit.Add<Animator>(model)
      });
      // The selection view starts inactive.
      Kit.Add<TowerBase>(tower, new { selectionView = Kit.Go("Selection", tower, false), _myObjectType = ObjectType.TOWER });
      Kit.Add<TowerClick>(tower);
      result.Add(tower);
    }
    return result;
  }

  static GaussTowerCharge BuildCharge(GameObject model, string name)
  {
    // The charge object starts inactive, with its own sparks particle system and two orb children.
    GameObject go = Kit.Go(name, model, false);
    return Kit.Add<GaussTowerCharge>(go, new
    {
      sparks = Kit.Add<ParticleSystem>(Kit.Go("Sparks", go)),
      o1 = Kit.Go("Orb1", go),
      o2 = Kit.Go("Orb2", go)
    });
  }

  static RocketTowerProjectile BuildRocket(GameObject prefabs)
  {
    GameObject go = Kit.Go("RocketProjectile", prefabs);
    // The rocket has one bullet object and one explosion object for none, air, fire, water and
    // earth, and every one of them starts inactive.
    return Kit.Add<RocketTowerProjectile>(go, new
    {
      timeToFlyForward = 0.2f,
      speed = 20f,
      distanceToStopAim = 2f,
      distanceToScatter = 1f,
      distanceToExplode = 0.5f,
      noneBullet = Kit.Go("NoneBullet", go, false),
      airBullet = Kit.Go("AirBullet", go, false),
      fireBullet = Kit.Go("FireBullet", go, false),
      waterBullet = Kit.Go("WaterBullet", go, false),
      earthBullet = Kit.Go("EarthBullet", go, false),
      noneExp = Kit.Go("NoneExplosion", go, false),
      airExp = Kit.Go("AirExplosion", go, false),
      fireExp = Kit.Go("FireExplosion", go, false),
      waterExp = Kit.Go("WaterExplosion", go, false),
      earthExp = Kit.Go("EarthExplosion", go, false)
    });
  }

  static GaussTowerProjectile BuildGauss(GameObject prefabs)
  {
    GameObject go = Kit.Go("GaussProjectile", prefabs);
    GameObject dots = Kit.Go("Dots", go);
    // The gauss shot has one inactive object, one line material and one inactive area effect for
    // each of none, fire, water, air and earth. It also carries a LineRenderer and a DotsOnSphere
    // child.
    return Kit.Add<GaussTowerProjectile>(go, new
    {
      none = Kit.Go("None", go, false),
      fire = Kit.Go("Fire", go, false),
      water = Kit.Go("Water", go, false),
      air = Kit.Go("Air", go, false),
      earth = Kit.Go("Earth", go, false),
      noneLineMaterial = new Material(Shader.Find("Standard")) { name = "NoneLine" },
      fireLineMaterial = new Material(Shader.Find("Standard")) { name = "FireLine" },
      waterLineMaterial = new Material(Shader.Find("Standard")) { name = "WaterLine" },
      airLineMaterial = new Material(Shader.Find("Standard")) { name = "AirLine" },
      earthLineMaterial = new Material(Shader.Find("Standard")) { name = "EarthLine" },
      lr = Kit.Add<LineRenderer>(go),
      dos = Kit.Add<DotsOnSphere>(dots),
      AOEEFfectNone = Kit.Go("AOENone", go, false),
      AOEEFfectFire = Kit.Go("AOEFire", go, false),
      AOEEFfectWater = Kit.Go("AOEWater", go, false),
      AOEEFfectAir = Kit.Go("AOEAir", go, false),
      AOEEFfectEarth = Kit.Go("AOEEarth", go, false)
    });
  }

  static void BuildAssetManager(GameObject managers)
  {
    // Each asset list comes from Kit.Assets, so it is sorted by asset name.
    Kit.Add<MyAssetStaticManager>(Kit.Go("MyAssetStaticManager", managers), new
    {
      skills = Kit.Assets<SkillData>("Skills"),
      allModules = Kit.Assets<ModulePrototype>("Modules"),
      allBasis = Kit.Assets<Basis>("Basis"),
      allUpgrade = Kit.Assets<Upgrade>("Upgrades"),
      upgradeList = Kit.Assets<UpgradeTree>("UpgradeTrees"),
      costTear1 = new List<int> { 10, 15, 20, 30, 40 },
      costTear2 = new List<int> { 20, 30, 40, 60, 80 },
      unitStatsPoolList = Kit.Assets<UnitStatsPool>("UnitPools")
    });
  }

  static UILabel Label(string name, GameObject parent, string text = "", bool active = true)
  {
    // Kit.Widget creates the named child with the component, and the text is set afterwards.
    UILabel label = Kit.Widget<UILabel>(name, parent, active);
    label.text = text;
    return label;
  }

  static UISprite Sprite(string name, GameObject parent, string spriteName, bool active = true)
  {
    UISprite sprite = Kit.Widget<UISprite>(name, parent, active);
    sprite.spriteName = spriteName;
    return sprite;
  }

  static void BuildUi(GameObject ui, GameObject prefabs, Transform towers, List<GameObject> towerPrefabs, int level, GameObject firstArea)
  {
    // energy
    GameObject energy = Kit.Go("Energy", ui);
    Sprite("EnergyIcon", energy, "gs_energy");
    Kit.Add<EnergyGenerator>(energy, new { energyLabel = Label("EnergyLabel", energy) });

    // wave HP bar
    GameObject waveBar = Kit.Go("WaveHpBar", ui);
    Kit.Add<WaveHpBar>(waveBar, new { foreground = Kit.Add<UITexture>(Kit.Go("WaveHpFill", waveBar)) });

    // end of the game window
    GameObject endGame = Kit.Go("EndGameWindow", ui);
    GameObject endView = Kit.Go("EndGameView", endGame);
    GameObject starsGo = Kit.Go("Stars", endView);
    GameObject[] stars = new GameObject[3];
    for (int i = 0; i < stars.Length; i++)
      stars[i] = Sprite("Star_" + (i + 1), starsGo, "gs_star", false).gameObject;
    starFxController starFx = Kit.Add<starFxController>(starsGo, new { stars = stars });
    EndGameView view = Kit.Add<EndGameView>(endView, new
    {
      goldLabel = Label("GoldLabel", endView),
      crystalLabel = Label("CrystalLabel", endView),
      starController = starFx,
      endGameCondition = Label("EndGameCondition", endView),
      WinEffect = Kit.Go("WinEffect", endView, false),
      LoseEffect = Kit.Go("LoseEffect", endView, false),
      resultLabel = Label("ResultLabel", endView)
    });
    // The presenter is also passed to GameSceneButtons as its EndGameView.
    EndGamePresenter presenter = Kit.Add<EndGamePresenter>(endGame, new { view = view });
    Sprite("EndRestartButton", endView, "gs_restart");
    Sprite("EndMainMenuButton", endView, "gs_main_menu");

    // speed, pause, menu and the next wave
    GameObject buttons = Kit.Go("GameSceneButtons", ui);
    // The menu starts inactive, and the restart and main menu sprites are created under it.
    GameObject menu = Kit.Go("Menu", buttons, false);
    UIWidget menuWidget = Kit.Add<UIWidget>(menu);
    Kit.Add<GameSceneButtons>(buttons, new
    {
      speedButtonSprite = Sprite("SpeedButton", buttons, "gs_speed"),
      pauseButtonSprite = Sprite("PauseButton", buttons, "gs_pause"),
      showMenuSprite = Sprite("MenuButton", buttons, "gs_down_button"),
      menuWidget = menuWidget,
      restartButtonSprite = Sprite("RestartButton", menu, "gs_restart"),
      mainMenuButtonSprite = Sprite("MainMenuButton", menu, "gs_main_menu"),
      forceButton = Sprite("NextWaveButton", buttons, "gs_next_wave", false).gameObject,
      waveLevelLabel = Label("WaveLabel", buttons),
      nextWaveLabel = Label("NextWaveLabel", Kit.Go("NextWaveButtonText", buttons)),
      EndGameView = presenter,
      MaxSoul = 10,
      Soul = 10
    });

    // build menu
    GameObject creator = Kit.Go("TowerCreator", ui);
    GameObject panel = Kit.Go("BuildPanel", creator);
    UIGrid grid = Kit.Add<UIGrid>(Kit.Go("BuildGrid", panel));
    // This view is reused as TowerView by the first-game tutorial.
    TowerCreatorView creatorView = Kit.Add<TowerCreatorView>(creator, new
    {
      panel = panel,
      grid = grid,
      itemPrefab = BuildTowerItem(prefabs),
      towerPrefabs = towerPrefabs,
      towersParent = towers
    });

    // tower panel
    GameObject towerPanel = Kit.Go("TowerPanel", ui);
    Kit.Add<UIWidget>(towerPanel);
    UISprite[] modes = new UISprite[5];
    UISprite[] frames = new UISprite[5];
    // Each of the five tower modes gets one sprite with an empty sprite name and one frame sprite.
    for (int i = 0; i < 5; i++)
    {
      modes[i] = Sprite("Mode_" + (i + 1), towerPanel, "");
      frames[i] = Sprite("ModeFrame_" + (i + 1), towerPanel, "gs_empty_mod_frame");
    }
    UISprite upgrade = Sprite("UpgradeButton", towerPanel, "gs_upgrade");
    Kit.Add<BoxCollider>(upgrade.gameObject);
    // The range prefab sits under the inactive prefab root.
    GameObject rangePrefab = Kit.Go("TowerRange", prefabs);
    Kit.Add<SpriteRenderer>(rangePrefab);
    TowerManagerView towerView = Kit.Add<TowerManagerView>(towerPanel, new
    {
      ModeSprites = modes,
      modeFrames = frames,
      costLabel = Label("UpgradeCostLabel", towerPanel),
      costTitle = Label("UpgradeCostTitle", towerPanel),
      upgradeButtonTitle = Label("UpgradeButtonTitle", upgrade.gameObject),
      sellCostLabel = Label("SellCostLabel", towerPanel),
      sellCostTitle = Label("SellCostTitle", towerPanel),
      sellButtonTitle = Label("SellButtonTitle", Sprite("SellButton", towerPanel, "gs_sell").gameObject),
      button = upgrade,
      speedLabel = Label("SpeedLabel", towerPanel),
      damageLabel = Label("DamageLabel", towerPanel),
      AOERangeLabel = Label("AOERangeLabel", towerPanel),
      RangeLabel = Label("RangeLabel", towerPanel),
      levellabel = Label("LevelLabel", towerPanel),
      towerRangePrefab = rangePrefab
    });
    Kit.Add<TowerManager>(towerPanel, new { view = towerView });

    // help window shown once the level starts
    GameObject helper = Kit.Go("TowerHelper", ui);
    GameObject help = Kit.Go("HelpWindow", helper);
    Label("HelpText", help, "Build towers on the drop areas");
    // The help window shows on start only when the level is 1.
    Kit.Add<TowerHelper>(helper, new { gameObjectToShow = help, delayBeforeShowInSec = 0f, showOnStart = level == 1, waveToShow = 1 });

    // tooltips
    GameObject tutorial = Kit.Go("TutorialPresenter", ui);
    GameObject tooltip = Kit.Go("Tooltip", prefabs);
    Kit.Add<UILabel>(tooltip);
    Kit.Add<TutorialPresenter>(tutorial, new { tooltipPrefab = tooltip });
    // The first-game tutorial exists only on level 1, anchored to the first drop area.
    if (level == 1)
    {
      GameObject first = Kit.Go("FirstGameTutorial", ui);
      Kit.Add<FirstGameTutorial>(first, new
      {
        DropAreaTooltip = firstArea,
        CoreTooltip = Kit.Go("CoreTooltipAnchor", first),
        EntranceTooltip = Kit.Go("EntranceTooltipAnchor", first),
        BuildTowerToolTip = Kit.Go("BuildTowerTooltipAnchor", first),
        EnergyTooltip = Kit.Go("EnergyTooltipAnchor", first),
        TowerView = creatorView
      });
    }

    // loading panel; the level start hides it
    GameObject loading = Kit.Go("LoadingPanel", ui);
    Kit.Add<LoadingPanelView>(loading, new { messageOfSpeaker = Label("LoadingMessage", loading) });
  }

  /// <summary>
  /// A build-menu button: cost, energy icon, frame and one preview model per basis.
  /// </summary>
  static TowerProtatypeView BuildTowerItem(GameObject prefabs)
  {
    GameObject item = Kit.Go("TowerItem", prefabs);
    // This collider is the one read back by GetComponent for boxCollider.
    Kit.Add<BoxCollider>(item);
    UISprite border = Sprite("Border", item, "gs_tower_frame");
    // There is one preview for each name in BasisNames; "Arrows" fills the gatling slot and
    // "Disruptor" fills distruptor.
    return Kit.Add<TowerProtatypeView>(item, new
    {
      boxCollider = item.GetComponent<BoxCollider>(),
      costLabel = Label("CostLabel", item),
      energySprite = Sprite("EnergyIcon", item, "gs_energy"),
      borders = new[] { border },
      gauss = Preview(item, "Gauss"),
      gaussPremium = Preview(item, "GaussPremium"),
      rocket = Preview(item, "Rocket"),
      rocketPremium = Preview(item, "RocketPremium"),
      laser = Preview(item, "Laser"),
      laserPremium = Preview(item, "LaserPremium"),
      gatling = Preview(item, "Arrows"),
      mortar = Preview(item, "Mortar"),
      distruptor = Preview(item, "Disruptor")
    });
  }

  static VisualTowerForButtons Preview(GameObject item, string basis)
  {
    GameObject go = Kit.Go("Preview_" + basis, item, false);
    MeshRenderer r = Kit.Add<MeshRenderer>(go);
    // Each preview gets its own material named after the basis, together with an empty mesh.
    r.sharedMaterial = new Material(Shader.Find("Standard")) { name = basis };
    Kit.Add<MeshFilter>(go).sharedMesh = new Mesh();
    return Kit.Add<VisualTowerForButtons>(go, new { meshes = new[] { r } });
  }
}
