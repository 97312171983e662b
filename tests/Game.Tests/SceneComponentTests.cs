/*
 * Drives scene components of the battle level and the Samples scene through the host and checks
 * what they visibly do. Each test starts from the constructor's fresh save and reset engine, loads
 * one scene with Host.Start, sends host commands through TestHost.Run (an error reply fails the
 * test), and reads components found by object name. Time-based checks work in one of two ways:
 * Span steps single frames and keeps a value's lowest and highest reading, while "wait" commands
 * let whole seconds pass. PausedBattle first sets the time scale to zero, so any change seen
 * afterwards comes from a component that keeps running while the game is paused.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests {
  /// <summary>
  /// Scene decorations (the battle scene's), list items, test-scene scripts and the mesh combiner
  /// (the Samples scene's): each driven through the host in the scene that holds it.
  /// </summary>
  public class SceneComponentTests {
    /// <summary>
    /// Every test gets its own save file and a reset engine, so no PlayerPrefs or scene state
    /// carries over from an earlier test.
    /// </summary>
    public SceneComponentTests() { TestHost.Fresh("scene_components_"); }

    /// <summary>
    /// Passing true is the same form the tests use to reach objects they then assert are inactive,
    /// so Get also works on disabled objects.
    /// </summary>
    private static T Get<T>(string name) { return Host.Find(name, true).GetComponent<T>(); }
    /// <summary>
    /// The tolerance is 0.02 either side because frame stepping rarely lands exactly on a peak; for
    /// example, an expected 0.5 accepts anything from 0.48 to 0.52.
    /// </summary>
    private static void Near(float expected, float actual) { Assert.InRange(actual, expected - 0.02f, expected + 0.02f); }
    /// <summary>
    /// Vectors are compared by the length of their difference, so the error may be spread over all
    /// three axes but must total under 0.02.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 0.02f, "got " + actual); }

    /// <summary>The lowest and highest value read each frame over the seconds.</summary>
    private static Vector2 Span(Func<float> read, float seconds) {
      // The bounds start inverted, so the first reading replaces both of them.
      Vector2 span = new Vector2(float.MaxValue, float.MinValue);
      // The loop runs for the ceiling of seconds / Engine.FrameSeconds frames, and each value is
      // read after its frame, so the state before the first frame is never sampled.
      for (int i = 0; i < seconds / Engine.FrameSeconds; i++) {
        Engine.Frame();
        span = new Vector2(Mathf.Min(span.x, read()), Mathf.Max(span.y, read()));
      }
      return span;
    }

    /// <summary>A battle level with the game paused (the decorations that run on real time keep going).</summary>
    private static void PausedBattle() {
      Host.Start("Level_2");
      // Pressing the pause button through the host is what stops the game; the next line confirms
      // the time scale really is zero.
      TestHost.Run("call GameSceneButtons PauseButtonClick");
      Assert.Equal(0f, Time.timeScale);
    }

    // ---- decorations of the battle scene ----
    [Fact]
    public void LightIntensivity_PulsesBetweenMinAndMax_AlsoWhilePaused() {
      PausedBattle();
      Light light = Get<Light>("CoreLight");
      // Sampling for 4.5 s is long enough for the pulse to reach both ends, and it still runs at a
      // time scale of zero.
      Vector2 span = Span(() => light.intensity, 4.5f);
      Near(0.5f, span.x); Near(1.5f, span.y);
    }

    [Fact]
    public void WallLamps_LightInTurnsAndStepAlongTheWall() {
      Host.Start("Level_2");
      SpriteRenderer lamp1 = Get<SpriteRenderer>("Lamp1"), lamp2 = Get<SpriteRenderer>("Lamp2");
      // The two windows run one after the other, so each lamp must reach full alpha within its own
      // 0.3 s turn.
      Near(1f, Span(() => lamp1.color.a, 0.3f).y);
      Near(1f, Span(() => lamp2.color.a, 0.3f).y);
      // Exact equality holds here: once the windows have passed, Lamp2 sits at local x 0 and Lamp1
      // at local x -2.
      Assert.True(lamp2.transform.localPosition.x == 0f && lamp1.transform.localPosition.x == -2f);
    }

    [Fact]
    public void SpinOverTime_SpinsOnUnscaledTime() {
      PausedBattle();
      Transform fan = Host.Find("Fan").transform;
      float before = fan.eulerAngles.z;
      TestHost.Run("wait 1");
      // Adding 360 before the modulo keeps the difference positive across the wrap; for example,
      // 340 before and 30 after gives (30 - 340 + 360) % 360 = 50 degrees for one paused second.
      Near(50f, (fan.eulerAngles.z - before + 360f) % 360f);
    }

    [Fact]
    public void TransparencyChange_PulsesAlphaInsideTheRange_AlsoWhilePaused() {
      PausedBattle();
      SpriteRenderer glow = Get<SpriteRenderer>("CoreGlow");
      // The 3.5 s wait comes before sampling, and the 5 s window that follows must cover both the
      // low end of 0.2 and the high end of 0.78.
      TestHost.Run("wait 3.5");
      Vector2 span = Span(() => glow.color.a, 5f);
      Near(0.2f, span.x); Near(0.78f, span.y);
    }

    [Fact]
    public void SpeedBlockVisualEffect_LightsItsSpritesOneAfterAnother() {
      Host.Start("Level_2");
      // With the effect switched off, the arrow shows the dim red (0.5, 0, 0, 1).
      TestHost.Run("call SpeedBlock SetSpeedEffect false");
      Assert.Equal(new Color(0.5f, 0, 0, 1), Get<SpriteRenderer>("Arrow_2").color);
      // After activation the glows switch on one per second: after the first second Arrow_0 is
      // full red and only Glow_0 is on, and after the next second Glow_2 is on.
      TestHost.Run("call SpeedBlock Activate true");
      TestHost.Run("wait 1");
      Assert.Equal(Color.red, Get<SpriteRenderer>("Arrow_0").color);
      Assert.True(Host.Find("Glow_0", true).activeSelf && !Host.Find("Glow_1", true).activeSelf);
      TestHost.Run("wait 1");
      Assert.True(Host.Find("Glow_2").activeSelf);
      // Deactivating and waiting 2 s turns the last glow off again.
      TestHost.Run("call SpeedBlock Activate false");
      TestHost.Run("wait 2");
      Assert.False(Host.Find("Glow_2", true).activeSelf);
    }

    [Fact]
    public void SteamPump_PlaysItsSteam() {
      Host.Start("Level_2");
      ParticleSystem steam = Get<ParticleSystem>("Steam");
      // Stopping the steam first means only ShowShmoke can account for it playing afterwards.
      TestHost.Run("call Steam Stop");
      Assert.False(steam.isPlaying);
      TestHost.Run("call SteamPump ShowShmoke");
      Assert.True(steam.isPlaying);
    }

    [Fact]
    public void CameraAutoFacing_TurnsTowardTheMainCamera() {
      Host.Start("Level_2");
      // The sign's forward must match the normalized direction (0, 40, -10) to within 0.02.
      Near(new Vector3(0, 40, -10).normalized, Host.Find("CoreSign").transform.forward);
    }

    [Fact]
    public void ViewRelay_GrowsItsViewColliderAndRelaysItsTriggers() {
      Host.Start("Level_2");
      ViewRelay relay = Get<ViewRelay>("ViewZone");
      // The Range property is set by calling its setter by name; a range of 2 gives a capsule
      // height of 8.
      TestHost.Run("call ViewZone set_Range 2");
      Assert.Equal(8f, relay.GetComponent<CapsuleCollider>().height);
      string seen = "";
      // Both handlers append to one string, so the text records the order in which triggers were
      // relayed.
      relay.OnTriggerEnterRelayed += c => seen += " in " + c.name;
      relay.OnTriggerExitRelayed += c => seen += " out " + c.name;
      TestHost.Run("wait 20");
      // StartsWith is used because later triggers may add more text during the 20 s.
      Assert.StartsWith(" in PathShower out PathShower", seen);
    }

    // ---- list items of the Samples scene ----
    [Fact]
    public void EncyclopediaListItem_ShowsItsEntryPassesItsKeyOnClickAndSelects() {
      Host.Start("Samples");
      // HydraEntry's title comes from the scene as loaded; GolemEntry is set up again with Init
      // and its own click callback.
      Assert.Equal("Hydra", Get<UILabel>("HydraEntry/Title").text);
      string clicked = null;
      Get<EncyclopediaListItem>("GolemEntry").Init("Golem", "golem", key => clicked = key, false);
      TestHost.Run("click GolemEntry");
      // The click passes the key ("golem"), not the display title.
      Assert.Equal("golem", clicked);
      TestHost.Run("call HydraEntry Select true");
      // Selecting the entry shows its Selector and hides its Notice.
      Assert.True(Host.Find("HydraEntry/Selector").activeSelf && !Host.Find("HydraEntry/Notice", true).activeSelf);
    }

    [Fact]
    public void NewsElement_ShowsTitleAndUnreadMarker() {
      Host.Start("Samples");
      // In the scene as loaded, News2 shows its unread marker and News1 does not.
      Assert.True(Host.Find("News2/Unread").activeSelf && !Host.Find("News1/Unread", true).activeSelf);
      // Passing false as the second argument turns News1's unread marker on and sets its title.
      Get<NewsElement>("News1").SetData("Update 3", false, "New towers");
      Assert.True(Get<UILabel>("News1/Title").text == "Update 3" && Host.Find("News1/Unread").activeSelf);
    }

    [Fact]
    public void StoryItem_ClickSendsItsTitleAndMessage() {
      Host.Start("Samples");
      string shown = null;
      Action<string, string> show = (t, m) => shown = t + ": " + m;
      // The listener lives on the static Messenger only around the click and is removed before the
      // assertion, so it cannot fire in later tests.
      Messenger<string, string>.AddListener("ShowStoryWindow", show);
      TestHost.Run("click Story1");
      Messenger<string, string>.RemoveListener("ShowStoryWindow", show);
      Assert.Equal("Chapter 1: It begins", shown);
    }

    // ---- test-scene scripts of the Samples scene ----
    [Fact]
    public void Basics_MovesBothCubesUpLeftAndBackForever() {
      Host.Start("Samples");
      // After 0.8 s, CubeA is at (-2, 2, 0) and CubeB at (-1, 2, 0); one second later CubeB is at
      // (1, 0, 0).
      TestHost.Run("wait 0.8");
      Near(new Vector3(-2, 2, 0), Host.Find("CubeA").transform.position);
      Near(new Vector3(-1, 2, 0), Host.Find("CubeB").transform.position);
      TestHost.Run("wait 1");
      Near(new Vector3(1, 0, 0), Host.Find("CubeB").transform.position);
    }

    [Fact]
    public void Sequences_PlaysTheSequenceFourTimesForwardAndBack() {
      Host.Start("Samples");
      Transform cube = Host.Find("SequenceCube").transform;
      // At 1.8 s the cube is at (4, 2, 0), with y scale 0.2 and yaw 135.
      TestHost.Run("wait 1.8");
      Near(new Vector3(4, 2, 0), cube.position);
      Near(0.2f, cube.localScale.y); Near(135f, cube.eulerAngles.y);
      // After 2 more seconds it is back at the origin, and 5 seconds after that it is still there
      // at y scale 1.
      TestHost.Run("wait 2");
      Near(Vector3.zero, cube.position);
      TestHost.Run("wait 5");
      Near(Vector3.zero, cube.position); Near(1f, cube.localScale.y);
    }

    [Fact]
    public void PlayerLookTestScript_MovesFromTheInputAxes() {
      Host.Start("Samples");
      Transform player = Host.Find("Player").transform;
      // Horizontal input of 1 moves the player along +z by 2 in 0.9 s, and vertical input then
      // moves it along -x.
      TestHost.Run("axis Horizontal 1");
      TestHost.Run("wait 0.9");
      Near(new Vector3(0, 0, 2), player.position);
      TestHost.Run("axis Horizontal 0");
      TestHost.Run("axis Vertical 1");
      TestHost.Run("wait 0.9");
      Near(new Vector3(-2, 0, 2), player.position);
    }

    [Fact]
    public void TestNavigationCharacter_WalksBackAndForth() {
      Host.Start("Samples");
      Transform walker = Host.Find("Walker").transform;
      // The walker must pass x 29 within 1.9 s and be back below x 21 two seconds later.
      TestHost.Run("wait 1.9");
      Assert.True(walker.position.x > 29f, "got " + walker.position);
      TestHost.Run("wait 2");
      Assert.True(walker.position.x < 21f, "got " + walker.position);
    }

    [Fact]
    public void TDTestPresenter_CountsDownOnWatcherUpdates_RestartReloadsTheScene() {
      Host.Start("Samples");
      // The label counts down from 10 to 9 within 2 s.
      Assert.Equal("10", Get<UILabel>("HpLabel").text);
      TestHost.Run("wait 2");
      Assert.Equal("9", Get<UILabel>("HpLabel").text);
      TDTestPresenter old = Get<TDTestPresenter>("Core");
      // After the reload, the old component compares equal to null through Unity's overloaded ==
      // for destroyed objects, and the new label starts again at 10.
      TestHost.Run("call Core Restart");
      Assert.True(old == null && SceneManager.GetActiveScene().name == "Samples");
      Assert.Equal("10", Get<UILabel>("HpLabel").text);
    }

    [Fact]
    public void TackeDamageVisualScript_HitsTheVisualEveryTwoSeconds() {
      Host.Start("Samples");
      HPBarController bar = Get<HPBarController>("HpBar");
      // The bar is still full after 1 s and at half after 2 s.
      TestHost.Run("wait 1");
      Assert.Equal(1f, bar.Value);
      TestHost.Run("wait 1");
      Assert.Equal(0.5f, bar.Value);
    }

    [Fact]
    public void DefaultDropArea_RelaysTheDrop() {
      Host.Start("Samples");
      int drops = 0;
      Get<DefaultDropArea>("DefaultDropArea").Droped += () => drops++;
      // SendMessage calls OnDrop by name, and the Droped event must fire exactly once.
      Host.Find("DefaultDropArea").SendMessage("OnDrop");
      Assert.Equal(1, drops);
    }

    [Fact]
    public void BasicMeleeVisual_LandsEachAttackOnceAtItsHitEvent_AndEndsTheUnitAfterItsDeath() {
      Host.Start("Samples");
      BasicTarget enemy = Get<BasicTarget>("Enemy");
      Animator animator = Get<Animator>("MeleeVisual");
      // SpawnEnd ends the unit's spawn; the AI then attacks the enemy in range.
      TestHost.Run("call MeleeUnit SpawnEnd");
      // The AI attacked the enemy in range: the animation runs at the attack speed, the hit waits.
      Assert.Equal(0.5f, animator.GetFloat("AttackSpeed"));
      Assert.Equal(100f, enemy.HP);
      // Damage lands only through this animation event, taking HP from 100 to 90.
      TestHost.Run("call MeleeVisual OnAttackConnected");
      Assert.Equal(90f, enemy.HP);
      // Waiting a second without the event leaves HP at 90, so time alone does not land another
      // hit.
      TestHost.Run("wait 1");
      Assert.Equal(90f, enemy.HP);

      TestHost.Run("call MeleeUnit DieMotherFuckerDie");
      // The death call only sets the animator's Die flag; the unit object is removed only after
      // DieAnimationEnd, and Find then throws ArgumentException.
      Assert.True(animator.GetBool("Die"));
      TestHost.Run("call MeleeVisual DieAnimationEnd");
      Assert.Throws<ArgumentException>(() => Host.Find("MeleeUnit", true));
    }

    [Fact]
    public void SlowEffectVisual_EmitsFromTheUnitsModel() {
      Host.Start("Samples");
      // SetTarget points the particle shape's meshRenderer at the unit's model renderer.
      TestHost.Run("call SlowEffect SetTarget");
      Assert.Same(Get<MeshRenderer>("UnitVisual/Model"), Get<ParticleSystem>("SlowEffect").shape.meshRenderer);
    }

    [Fact]
    public void MeshComineScript_MergesTheEnvironmentByMaterialAndHidesThePieces() {
      Host.Start("Samples");
      // The two wall pieces merge into one mesh of 6 vertices, with vertex 3 at x 10. Ground and
      // GroundNon are combined separately: 3 vertices, and a first vertex at x 30.
      Mesh walls = Get<MeshFilter>("CombinedWalls").sharedMesh;
      Assert.Equal(6, walls.vertexCount);
      Assert.Equal(10f, walls.vertices[3].x);
      Assert.Equal(3, Get<MeshFilter>("CombinedGround").sharedMesh.vertexCount);
      Assert.Equal(30f, Get<MeshFilter>("CombinedGroundNon").sharedMesh.vertices[0].x);
      // After combining, every source piece is deactivated.
      foreach (string piece in new[] { "Wall1", "Wall2", "Ground", "GroundNon" })
        Assert.False(Host.Find(piece, true).activeSelf);
    }
  }
}
