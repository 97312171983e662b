using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests {
  /// <summary>
  /// Scene decorations, list items and test-scene scripts (job J26): each placed on an object with
  /// its serialized fields set, as a scene would, doing its own small job over the frames.
  /// </summary>
  public class SceneComponentTests {
    public SceneComponentTests() { Engine.Reset(); PlayerPrefs.DeleteAll(); }

    /// <summary>Adds the component, sets its fields by name before Awake (as the serializer would)
    /// and activates the object.</summary>
    private static T Place<T>(GameObject go, params object[] fields) where T : Component {
      go.SetActive(false);
      T c = go.AddComponent<T>();
      for (int i = 0; i + 1 < fields.Length; i += 2) Kit.Set(c, (string)fields[i], fields[i + 1]);
      go.SetActive(true);
      return c;
    }

    private static T New<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }
    private static GameObject Go(string name, bool active = true) { var go = new GameObject(name); go.SetActive(active); return go; }
    private static void Near(float expected, float actual) { Assert.InRange(actual, expected - 0.02f, expected + 0.02f); }
    private static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.02f, "got " + actual); }

    // ---- decorations of the battle scene ----
    [Fact]
    public void LightIntensivity_PulsesBetweenMinAndMax_AlsoWhilePaused() {
      Light light = New<Light>("lamp");
      Place<LightIntensivity>(light.gameObject, "min", 0.5f, "max", 2f, "time", 1f); Time.timeScale = 0;
      Engine.Run(1f); Near(0.5f, light.intensity);
      Engine.Run(1f); Near(2f, light.intensity);
    }

    [Fact]
    public void WallLamps_LightInTurnsAndStepAlongTheWall() {
      SpriteRenderer lamp1 = New<SpriteRenderer>("l1"), lamp2 = New<SpriteRenderer>("l2");
      Place<WallLamps>(Go("wall"), "lamp1", lamp1, "lamp2", lamp2, "quantity", 3, "maxAlpha", 0.8f);
      Assert.Equal(0f, lamp1.color.a);
      Engine.Run(0.3f); Near(0.8f, lamp1.color.a);
      Engine.Run(0.3f); Near(0.8f, lamp2.color.a); Near(0f, lamp1.color.a);
      Assert.Equal(-2f, lamp1.transform.localPosition.x);
    }

    [Fact]
    public void SpinOverTime_SpinsOnUnscaledTime() {
      Transform fan = Place<SpinOverTime>(Go("fan"), "RotationSpeed", 3f).transform; Time.timeScale = 0;
      Engine.Run(1f); Near(30f, fan.eulerAngles.z);
    }

    [Fact]
    public void TransparencyChange_PulsesAlphaInsideTheRange() {
      SpriteRenderer sprite = New<SpriteRenderer>("glow");
      UISprite ngui = sprite.gameObject.AddComponent<UISprite>();
      sprite.color = ngui.color = new Color(1, 1, 1, 0.5f);
      Place<TransparencyChange>(sprite.gameObject, "minTransparency", 20, "maxTransparency", 80, "loopTime", 3f,
        "spriteToChange", sprite, "nguiSpriteToChange", ngui);
      float min = 1, max = 0;
      for (int i = 0; i < 600; i++) { Engine.Frame(); min = Mathf.Min(min, sprite.color.a); max = Mathf.Max(max, sprite.color.a); }
      Near(0.2f, min); Near(0.78f, max);
      Assert.InRange(ngui.color.a, 0.19f, 0.81f);
    }

    [Fact]
    public void SpeedBlockVisualEffect_LightsItsSpritesOneAfterAnother() {
      var sprites = new List<SpriteRenderer>();
      var glows = new List<GameObject>();
      for (int i = 0; i < 3; i++) { sprites.Add(New<SpriteRenderer>("s" + i)); glows.Add(Go("g" + i, false)); }
      var effect = Place<SpeedBlockVisualEffect>(Go("block"), "spriteList", sprites, "glowList", glows);
      effect.SetSpeedEffect(false);
      Assert.Equal(new Color(0.5f, 0, 0, 1), sprites[2].color);
      effect.Activate(true);
      Engine.Run(1.05f); Assert.Equal(Color.red, sprites[0].color);
      Assert.True(glows[0].activeSelf && !glows[1].activeSelf);
      Engine.Run(1.1f); Assert.True(glows[2].activeSelf);
      effect.Activate(false);
      Engine.Run(2.1f); Assert.False(glows[2].activeSelf);
    }

    [Fact]
    public void SteamPump_PlaysItsSteam() {
      ParticleSystem steam = New<ParticleSystem>("pump");
      ParticleSystem.MainModule main = steam.main; main.playOnAwake = false;
      SteamPump pump = Place<SteamPump>(steam.gameObject, "ps", steam);
      Assert.False(steam.isPlaying);
      pump.ShowShmoke(); Assert.True(steam.isPlaying);
    }

    [Fact]
    public void CameraAutoFacing_TurnsTowardTheMainCamera() {
      Camera cam = New<Camera>("camera");
      cam.gameObject.tag = "MainCamera"; cam.transform.position = new Vector3(10, 0, 0);
      Transform bar = Place<CameraAutoFacing>(Go("hp_bar")).transform;
      Engine.Frame(); Near(new Vector3(1, 0, 0), bar.forward);
    }

    [Fact]
    public void MeshComineScript_MergesTheEnvironmentByMaterialAndHidesThePieces() {
      Material wall = new Material(Shader.Find("Standard")), ground = new Material(wall), other = new Material(wall);
      GameObject env = Go("Enviroment");
      var pieces = new List<GameObject>();
      foreach (Material m in new[] { wall, wall, ground, other }) {
        GameObject piece = Go("piece" + pieces.Count);
        piece.transform.SetParent(env.transform);
        piece.transform.position = new Vector3(pieces.Count * 10, 0, 0);
        Mesh mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.forward }, triangles = new[] { 0, 1, 2 } };
        piece.AddComponent<MeshFilter>().sharedMesh = mesh;
        piece.AddComponent<MeshRenderer>().sharedMaterial = m;
        pieces.Add(piece);
      }
      MeshFilter walls = New<MeshFilter>("walls"), floor = New<MeshFilter>("ground"), rest = New<MeshFilter>("rest");
      Place<MeshComineScript>(Go("combiner"), "WallsCombinedMeshFilter", walls, "GroundCombinedMeshFilter", floor,
        "GroundNonCombinedMeshFilter", rest, "Wallsmaterial", wall, "GroundMaterial", ground,
        "GroundNonMat", other, "Enviroment", env, "ShouldCombine", true);
      Assert.Equal(6, walls.sharedMesh.vertexCount);
      Assert.Equal(10f, walls.sharedMesh.vertices[3].x);
      Assert.Equal(3, floor.sharedMesh.vertexCount);
      Assert.All(pieces, p => Assert.False(p.activeSelf));
    }

    [Fact]
    public void SlowEffectVisual_EmitsFromTheUnitsModel() {
      UnitVisual visual = New<UnitVisual>("unit");
      MeshRenderer model = New<MeshRenderer>("model"); visual.MeshRendererList.Add(model);
      ParticleSystem ps = New<ParticleSystem>("slow"); ps.transform.SetParent(visual.transform);
      Place<SlowEffectVisual>(ps.gameObject, "mPs", new[] { ps }).SetTarget();
      Assert.Same(model, ps.shape.meshRenderer);
    }

    [Fact]
    public void ViewRelay_MakesItsViewColliderAndRelaysItsTriggers() {
      ViewRelay relay = Place<ViewRelay>(Go("tower"));
      relay.Range = 2;
      CapsuleCollider view = relay.GetComponent<CapsuleCollider>();
      Assert.True(view.isTrigger && view.height == 8f);
      var seen = new List<string>();
      relay.OnTriggerEnterRelayed += c => seen.Add("in " + c.name);
      relay.OnTriggerExitRelayed += c => seen.Add("out " + c.name);
      SphereCollider enemy = New<SphereCollider>("enemy"); enemy.radius = 0.5f;
      foreach (float x in new[] { 10f, 1f, 10f }) { enemy.transform.position = new Vector3(x, 0, 0); Engine.Frame(); }
      Assert.Equal(new List<string> { "in enemy", "out enemy" }, seen);
    }

    // ---- list items ----
    [Fact]
    public void EncyclopediaListItem_ShowsItsEntryAndPassesItsKeyOnClick() {
      GameObject notice = Go("notice"), selector = Go("selector");
      UILabel title = New<UILabel>("title");
      var item = Place<EncyclopediaListItem>(Go("entry"), "notice", notice, "selector", selector, "title", title);
      string clicked = null;
      item.Init("Hydra", "hydra", key => clicked = key, true);
      Assert.True(title.text == "Hydra" && notice.activeSelf);
      item.Init("Golem", "golem");
      item.gameObject.SendMessage("OnClick"); Assert.Equal("golem", clicked);
      item.Select(true); Assert.True(selector.activeSelf && !notice.activeSelf);
    }

    [Fact]
    public void NewsElement_ShowsTitleAndUnreadMarker() {
      GameObject marker = Go("unread");
      UILabel title = New<UILabel>("title");
      NewsElement news = Place<NewsElement>(Go("news"), "titlle", title, "readChecker", marker);
      news.SetData("Update 2", false, "New towers");
      Assert.True(title.text == "Update 2" && marker.activeSelf);
      news.SetData("Update 2", true, "New towers"); Assert.False(marker.activeSelf);
    }

    [Fact]
    public void StoryItem_ClickSendsItsTitleAndMessage() {
      StoryItem story = Place<StoryItem>(Go("story"), "titleLabel", "Chapter 1", "messageLabel", "It begins");
      story.gameObject.SendMessage("OnClick");
      string shown = null;
      System.Action<string, string> show = (t, m) => shown = t + ": " + m;
      Messenger<string, string>.AddListener("ShowStoryWindow", show);
      story.gameObject.SendMessage("OnClick");
      Messenger<string, string>.RemoveListener("ShowStoryWindow", show);
      Assert.Equal("Chapter 1: It begins", shown);
    }

    // ---- test-scene scripts ----
    [Fact]
    public void Basics_MovesBothCubesUpLeftAndBackForever() {
      Transform a = Go("cubeA").transform, b = Go("cubeB").transform; b.position = new Vector3(1, 0, 0);
      Place<Basics>(Go("basics"), "cubeA", a, "cubeB", b);
      Engine.Run(1f); Near(new Vector3(-2, 2, 0), a.position); Near(new Vector3(-1, 2, 0), b.position);
      Engine.Run(1f); Near(new Vector3(1, 0, 0), b.position);
    }

    [Fact]
    public void Sequences_PlaysTheSequenceFourTimesForwardAndBack() {
      Transform target = Go("target").transform;
      Place<Sequences>(Go("sequences"), "target", target);
      Engine.Run(2f); Near(new Vector3(4, 2, 0), target.position);
      Near(0.2f, target.localScale.y); Near(135f, target.eulerAngles.y);
      Engine.Run(2f); Near(Vector3.zero, target.position);
      Engine.Run(5f); Near(Vector3.zero, target.position); Near(1f, target.localScale.y);
    }

    [Fact]
    public void PlayerLookTestScript_MovesFromTheInputAxes() {
      Transform player = Place<PlayerLookTestScript>(Go("player"), "speed", 2f).transform;
      Input.SetAxis("Horizontal", 1); Input.SetAxis("Vertical", 0);
      Engine.Run(1f); Near(new Vector3(0, 0, 2), player.position);
      Input.SetAxis("Horizontal", 0); Input.SetAxis("Vertical", 1);
      Engine.Run(1f); Near(new Vector3(-2, 0, 2), player.position);
      Input.SetAxis("Vertical", 0);
    }

    [Fact]
    public void TestNavigationCharacter_WalksBackAndForth() {
      Transform start = Go("start").transform, end = Go("end").transform; end.position = new Vector3(10, 0, 0);
      NavMeshAgent agent = New<NavMeshAgent>("walker"); agent.speed = 5;
      Place<TestNavigationCharacter>(agent.gameObject, "start", start, "end", end, "agent", agent);
      Engine.Run(2.1f); Assert.True(agent.transform.position.x > 9f);
      Engine.Run(2f); Assert.True(agent.transform.position.x < 1f);
    }

    [Fact]
    public void TDTestPresenter_CountsDownOnWatcherUpdates_RestartReloadsTheScene() {
      Watcher watcher = New<Watcher>("watcher");
      watcher.gameObject.AddComponent<SphereCollider>().isTrigger = true;
      UILabel hp = New<UILabel>("hp");
      Place<TDTestPresenter>(Go("presenter"), "labelHp", hp, "watcher", watcher, "countmaxHp", 5);
      Assert.Equal("5", hp.text);
      SphereCollider unit = New<SphereCollider>("unit");
      unit.gameObject.AddComponent<Base>();
      unit.radius = 0.5f; unit.transform.position = new Vector3(10, 0, 0);
      Engine.Frame(); unit.transform.position = Vector3.zero;
      Engine.Frame(); Assert.Equal("4", hp.text);
      int built = 0;
      SceneManager.RegisterScene("SceneComponentTestsTD", 98, () => built++);
      SceneManager.LoadScene(98);
      TDTestPresenter presenter = Place<TDTestPresenter>(Go("presenter"), "watcher", New<Watcher>("w"));
      presenter.Restart(); Engine.Frame();
      Assert.True(built == 2 && presenter == null);
    }

    [Fact]
    public void TackeDamageVisualScript_HitsTheVisualEveryTwoSeconds() {
      BasicTarget unit = New<BasicTarget>("unit");
      unit.HP = 50; unit.gameObject.AddComponent<Base>();
      GameObject model = Go("visual"); model.transform.SetParent(unit.transform);
      HPBarController bar = New<HPBarController>("bar");
      Place<TackeDamageVisualScript>(model, "visual", Place<UnitVisual>(model, "hpBar", bar));
      Engine.Run(1f); Assert.Equal(1f, bar.Value);
      Engine.Run(1.1f); Assert.Equal(0.5f, bar.Value);
    }

    [Fact]
    public void DefaultDropArea_RelaysTheDrop() {
      DefaultDropArea area = Place<DefaultDropArea>(Go("drop"));
      int drops = 0;
      area.Droped += () => drops++;
      area.gameObject.SendMessage("OnDrop"); Assert.Equal(1, drops);
    }

    [Fact]
    public void BasicMeleeVisual_AnimatesWalkAttackAndDeath() {
      GameObject unit = Go("unit", false), model = Go("visual");
      BasicTarget own = unit.AddComponent<BasicTarget>();
      ModuleAttacker attacker = unit.AddComponent<ModuleAttacker>();
      Base body = unit.AddComponent<Base>();
      model.transform.SetParent(unit.transform);
      Animator animator = model.AddComponent<Animator>();
      BasicMeleeVisual visual = model.AddComponent<BasicMeleeVisual>();
      Kit.Set(attacker, "maxRange", 5f); Kit.Set(attacker, "damage", 10f); Kit.Set(attacker, "attackSpeed", 2f);
      unit.SetActive(true);
      Engine.Frame(); attacker.OnSpawnEnd();
      visual.Init(new UnitVisualStats { WalckSpeed = 1.5f });
      Assert.Equal(1.5f, animator.GetFloat("WalkSpeed"));
      BasicTarget enemy = New<BasicTarget>("enemy");
      enemy.SetSide(1); enemy.EnabledToAttack = true; enemy.transform.position = new Vector3(1, 0, 0);
      body.Attack(enemy, attacker);
      Assert.Equal(2f, animator.GetFloat("AttackSpeed"));
      float hpBefore = enemy.HP;
      visual.OnAttackConnected(); Assert.Equal(hpBefore - 10, enemy.HP);

      own.EnabledToAttack = true; own.TakeDamage(1000, DamageType.NORMAL);
      Assert.True(animator.GetBool("Die") && unit != null);
      visual.DieAnimationEnd();
      Engine.Frame(); Assert.True(unit == null);
    }
  }
}
