// The Samples scene ("Samples", the build index after the levels): the game's I2 Localization
// samples, list items and test-scene scripts, each on objects as its code expects, so that the host's
// commands drive them. Art is blank: named objects, empty widgets, one-triangle meshes.
using I2.Loc;
using UnityEngine;
using UnityEngine.AI;

public static class SamplesScene {
  /// <summary>Builds the scene. Each root is built inactive and activated at the end, so every
  /// serialized field is set before Awake, as when Unity loads a scene.</summary>
  public static void Build() {
    // I2's two coroutine managers, made on first use as I2 does at start-up (I2.CoroutineManager's
    // survives scene loads, I2.Loc's does not).
    Kit.Activate(I2.CoroutineManager.pInstance.gameObject, I2.Loc.CoroutineManager.pInstance.gameObject);
    GameObject ui = Kit.Go("Localization", null, false);
    GameObject lists = Kit.Go("Lists", null, false);
    GameObject world = Kit.Go("TestScene", null, false);
    GameObject meshes = Kit.Go("Meshes", null, false);
    BuildLocalization(ui);
    BuildLists(lists);
    BasicTarget enemy = BuildWorld(world);
    BuildMeshes(meshes);
    Kit.Activate(ui, lists, world, meshes);
    // The enemy stands attackable, as a spawner zone leaves a unit that entered it.
    enemy.EnabledToAttack = true;
  }

  static UILabel Label(string name, GameObject parent, string text = "") {
    UILabel label = Kit.Widget<UILabel>(name, parent);
    label.text = text;
    return label;
  }

  /// <summary>A label localized by its term.</summary>
  static void Localized(string name, GameObject parent, string term) {
    Kit.Add<Localize>(Label(name, parent).gameObject, new { Term = term });
  }

  static void BuildLocalization(GameObject ui) {
    GameObject popup = Kit.Go("LanguagePopup", ui);
    Kit.Add<UIPopupList>(popup);
    Kit.Add<LanguagePopup>(popup, new { Source = Kit.Add<LanguageSource>(popup) });
    // Switches every 3 s once enabled (call LanguageToggle set_enabled true).
    Kit.Add<ToggleLanguage>(Kit.Go("LanguageToggle", ui), new { enabled = false });
    foreach (string language in new[] { "English", "Russian", "Klingon" }) {
      GameObject button = Kit.Go(language, ui);
      Kit.Add<BoxCollider>(button);
      Kit.Add<dfSetLanguage>(button, new { Language = language });
      Kit.Add<SimpleButton>(button);
    }
    Kit.Add<tk2dChangeLanguage>(Kit.Go("Tk2dLanguage", ui));
    Localized("WaveLabel", ui, "GameScene/gs_wave");
    Localized("WinnerLabel", ui, "Example/Winner");
    Localized("PlayersLabel", ui, "Example/NumPlayers");
    // The colour label's localize callback fills in the colour.
    GameObject color = Label("ColorLabel", ui).gameObject;
    Kit.Add<Localize>(color, new { Term = "Example/PlayerColor", LocalizeCallBack = new EventCallback {
      Target = Kit.Add<CallbackNotification>(color), MethodName = "OnModifyLocalization"
    } });
    Kit.Add<GlobalParametersExample>(Kit.Go("GlobalParameters", ui));
    Kit.Add<Example_LocalizedString>(Kit.Go("LocalizedString", ui));
    Kit.Add<RegisterBundlesManager>(Kit.Go("Bundles", ui));
  }

  static void BuildLists(GameObject lists) {
    foreach (string name in new[] { "Hydra", "Golem" }) {
      GameObject entry = Kit.Go(name + "Entry", lists);
      Kit.Add<EncyclopediaListItem>(entry, new {
        key = name.ToLowerInvariant(), title = Label("Title", entry, name),
        notice = Kit.Go("Notice", entry), selector = Kit.Go("Selector", entry, false)
      });
    }
    for (int i = 1; i <= 2; i++) {
      GameObject news = Kit.Go("News" + i, lists);
      Kit.Add<NewsElement>(news, new {
        titlle = Label("Title", news, "Update " + i), readChecker = Kit.Go("Unread", news, i == 2),
        titlleString = "Update " + i, descritprion = "New towers"
      });
    }
    Kit.Add<StoryItem>(Kit.Go("Story1", lists), new { titleLabel = "Chapter 1", messageLabel = "It begins" });
  }

  static GameObject At(string name, GameObject parent, float x, float z = 0) {
    GameObject go = Kit.Go(name, parent);
    go.transform.position = new Vector3(x, 0, z);
    return go;
  }

  /// <summary>The test-scene scripts; returns the melee unit's enemy.</summary>
  static BasicTarget BuildWorld(GameObject world) {
    Kit.Add<Basics>(Kit.Go("Basics", world), new { cubeA = At("CubeA", world, 0), cubeB = At("CubeB", world, 1) });
    Kit.Add<Sequences>(Kit.Go("Sequences", world), new { target = Kit.Go("SequenceCube", world) });
    Kit.Add<PlayerLookTestScript>(Kit.Go("Player", world), new { speed = 2f });

    // A walker between its start and the core; the core's watcher counts it in (TDTestPresenter).
    GameObject core = At("Core", world, 30);
    Kit.Add<SphereCollider>(core, new { m_Radius = 1f, m_IsTrigger = true });
    Kit.Add<TDTestPresenter>(core, new { labelHp = Label("HpLabel", core), watcher = Kit.Add<Watcher>(core), countmaxHp = 10 });
    GameObject walker = At("Walker", world, 20);
    Kit.Add<SphereCollider>(walker);
    Kit.Add<Base>(walker);
    Kit.Add<TestNavigationCharacter>(walker, new {
      start = At("WalkStart", world, 20), end = core, agent = Kit.Add<NavMeshAgent>(walker, new { m_Speed = 5f })
    });

    // A unit whose visual shows a hit every 2 s (hp 50 of 100) and carries the slow effect.
    GameObject unit = At("DamagedUnit", world, -10);
    Kit.Add<BasicTarget>(unit, new { hp = 50f });
    Kit.Add<Base>(unit);
    GameObject visual = Kit.Go("UnitVisual", unit);
    GameObject bar = Kit.Go("HpBar", visual);
    UnitVisual unitVisual = Kit.Add<UnitVisual>(visual, new {
      hpBar = Kit.Add<HPBarController>(bar, new { fill = Kit.Go("Fill", bar) }),
      MeshRendererList = new[] { Kit.Add<MeshRenderer>(Kit.Go("Model", visual)) }
    });
    Kit.Add<TackeDamageVisualScript>(visual, new { visual = unitVisual });
    GameObject slow = Kit.Go("SlowEffect", visual);
    Kit.Add<SlowEffectVisual>(slow, new { mPs = new[] { Kit.Add<ParticleSystem>(slow) } });

    GameObject drop = Kit.Go("DefaultDropArea", world);
    Kit.Add<BoxCollider>(drop);
    Kit.Add<DefaultDropArea>(drop);

    // A melee unit (its AI fires when turned on: call MeleeUnit SpawnEnd) and an enemy in its range
    // on the units' layer; the hit lands at the visual's hit event (call MeleeVisual OnAttackConnected).
    GameObject melee = At("MeleeUnit", world, -20);
    Kit.Add<BasicTarget>(melee);
    Kit.Add<ModuleAttacker>(melee, new { maxRange = 5f, damage = 10f, attackSpeed = 0.5f });
    Kit.Add<BasicAI>(melee);
    Kit.Add<Base>(melee);
    GameObject meleeVisual = Kit.Go("MeleeVisual", melee);
    Kit.Add<BasicMeleeVisual>(meleeVisual, new { myAnimator = Kit.Add<Animator>(meleeVisual) });
    GameObject enemy = At("Enemy", world, -18);
    enemy.layer = BattleScene.UnitLayer;
    Kit.Add<SphereCollider>(enemy);
    return Kit.Add<BasicTarget>(enemy, new { Side = 1 });
  }

  /// <summary>Environment pieces with one-triangle meshes in three materials, merged at Awake.</summary>
  static void BuildMeshes(GameObject root) {
    GameObject env = Kit.Go("Environment", root);
    Material walls = new Material(Shader.Find("Standard")) { name = "Walls" };
    Material ground = new Material(Shader.Find("Standard")) { name = "Ground" };
    Material other = new Material(Shader.Find("Standard")) { name = "GroundNon" };
    string[] names = { "Wall1", "Wall2", "Ground", "GroundNon" };
    Material[] materials = { walls, walls, ground, other };
    for (int i = 0; i < names.Length; i++) {
      GameObject piece = At(names[i], env, i * 10);
      Kit.Add<MeshFilter>(piece).sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.forward }, triangles = new[] { 0, 1, 2 } };
      Kit.Add<MeshRenderer>(piece).sharedMaterial = materials[i];
    }
    GameObject combiner = Kit.Go("Combiner", root);
    Kit.Add<MeshComineScript>(combiner, new {
      WallsCombinedMeshFilter = Kit.Add<MeshFilter>(Kit.Go("CombinedWalls", combiner)),
      GroundCombinedMeshFilter = Kit.Add<MeshFilter>(Kit.Go("CombinedGround", combiner)),
      GroundNonCombinedMeshFilter = Kit.Add<MeshFilter>(Kit.Go("CombinedGroundNon", combiner)),
      Wallsmaterial = walls, GroundMaterial = ground, GroundNonMat = other, Enviroment = env, ShouldCombine = true
    });
  }
}
