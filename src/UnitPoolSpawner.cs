using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the level and sends its waves. The waves come from the level's unit pool
/// ("NewUnitPool_&lt;level&gt;"): each run of the same UnitStats in its list is one wave, spawned one
/// unit every spawnInterval seconds. Between waves the next-wave button shows; the player may send
/// the next wave at once, and a cleared field shortens the wait. Dead units return to a pool of
/// instances for reuse.
/// </summary>
public class UnitPoolSpawner : MonoBehaviour
{
  public static UnitPoolSpawner Link { get; private set; }

  /// <summary>
  /// Units are on side 0; UnitBase spawns its hydra children on it too.
  /// </summary>
  public const int UnitSide = 0;

  [SerializeField]
  private GameObject unitPrefab;
  [SerializeField]
  private Transform spawnPoint;
  [SerializeField]
  private Path path;
  /// <summary>
  /// Found by level when empty.
  /// </summary>
  [SerializeField]
  private UnitStatsPool unitPool;
  /// <summary>
  /// Taken from the mission whose level name is the active scene's, when there is one.
  /// </summary>
  [SerializeField]
  private int level = 1;
  [SerializeField]
  private float firstWaveDelay = 10;
  [SerializeField]
  private float timeBetweenWaves = 20;
  [SerializeField]
  private float spawnInterval = 1;
  /// <summary>
  /// Wait left once the field is clear between waves.
  /// </summary>
  [SerializeField]
  private float clearedFieldDelay = 3;

  private readonly List<List<UnitStats>> waves = new List<List<UnitStats>>();
  private readonly Stack<UnitBase> freeUnits = new Stack<UnitBase>();
  /// <summary>
  /// Index of the wave waiting to start, or -1 while a wave is spawning or all are sent.
  /// </summary>
  private int waitingWave = -1;
  private float waitLeft;

  public int WavesCount { get { return waves.Count; } }

  private void Awake()
  {
    Link = this;
    Messenger.AddListener("next_wave_send_by_user", OnNextWaveSendByUser);
    Messenger.AddListener("wave_is_clear", OnWaveIsClear);
  }

  private void OnDestroy()
  {
    Messenger.RemoveListener("next_wave_send_by_user", OnNextWaveSendByUser);
    Messenger.RemoveListener("wave_is_clear", OnWaveIsClear);
    if (Link == this)
      Link = null;
  }

  /// <summary>
  /// Level start: every listener has been added in Awake by now.
  /// </summary>
  private void Start()
  {
    Mission mission = FindMission();
    if (mission != null)
      level = mission.Level;
    if (unitPool == null)
      unitPool = FindPool(level);
    BuildWaves();

    Messenger<int>.Broadcast("number_of_waves", waves.Count, MessengerMode.DONT_REQUIRE_LISTENER);
    if (DataHolder.Link != null)
      Messenger<int>.Broadcast("set_max_soul", DataHolder.Link.GetMaxSoul, MessengerMode.DONT_REQUIRE_LISTENER);
    else if (mission != null)
      Messenger<int>.Broadcast("set_max_soul", mission.CountSoul, MessengerMode.DONT_REQUIRE_LISTENER);
    Messenger.Broadcast("game_start", MessengerMode.DONT_REQUIRE_LISTENER);
    Messenger.Broadcast("hide_loading_view", MessengerMode.DONT_REQUIRE_LISTENER);

    if (waves.Count == 0)
      Debug.LogWarning("No waves for level " + level);
    else
      ScheduleWave(0, firstWaveDelay);
  }

  private void Update()
  {
    if (waitingWave < 0)
      return;
    waitLeft -= Time.deltaTime;
    if (waitLeft <= 0)
      StartWave();
  }

  private void OnNextWaveSendByUser()
  {
    if (waitingWave >= 0)
      StartWave();
  }

  /// <summary>
  /// Sent on every removal once no unit is left; it only ever shortens the wait.
  /// </summary>
  private void OnWaveIsClear()
  {
    if (waitingWave >= 0 && waitLeft > clearedFieldDelay)
      waitLeft = clearedFieldDelay;
  }

  /// <summary>
  /// Shows the next-wave button for the wave (zero-based) and waits.
  /// </summary>
  private void ScheduleWave(int wave, float delay)
  {
    waitingWave = wave;
    waitLeft = delay;
    Messenger<bool, int>.Broadcast("force_avaleble_change", true, wave, MessengerMode.DONT_REQUIRE_LISTENER);
  }

  private void StartWave()
  {
    int wave = waitingWave;
    waitingWave = -1;
    bool isLast = wave == waves.Count - 1;

    Messenger<bool, int>.Broadcast("force_avaleble_change", false, wave, MessengerMode.DONT_REQUIRE_LISTENER);
    Messenger<int, bool>.Broadcast("new_wave_start", wave, isLast, MessengerMode.DONT_REQUIRE_LISTENER);
    float hp = 0;
    foreach (var stats in waves[wave])
      hp += TotalHp(stats);
    Messenger<float>.Broadcast("AddNewWave", hp, MessengerMode.DONT_REQUIRE_LISTENER);

    StartCoroutine(SpawnWave(wave, isLast));
  }

  private IEnumerator SpawnWave(int wave, bool isLast)
  {
    List<UnitStats> units = waves[wave];
    for (int i = 0; i < units.Count; i++)
    {
      if (i > 0)
        yield return new WaitForSeconds(spawnInterval);
      SpawnUnitInPosition(units[i], path, UnitSide, SpawnPosition, false);
    }

    // The last unit's spawn ends up to two frames on; the wave counts as complete only after
    // that, so the watcher cannot see an empty field in between.
    yield return null;
    yield return null;
    yield return null;
    Messenger<int, bool>.Broadcast("new_wave_complite", wave, isLast, MessengerMode.DONT_REQUIRE_LISTENER);
    if (!isLast)
      ScheduleWave(wave + 1, timeBetweenWaves);
  }

  private Vector3 SpawnPosition { get { return spawnPoint != null ? spawnPoint.position : transform.position; } }

  /// <summary>
  /// Spawns a unit of the stats at the position, on the path (null: the level's), bound for the
  /// exit at once when isExitMove.
  /// </summary>
  public UnitBase SpawnUnitInPosition(UnitStats stats, Path unitPath, int side, Vector3 position, bool isExitMove)
  {
    bool isNew;
    UnitBase unit = TakeUnit(out isNew);
    unit.transform.position = position;
    unit.gameObject.SetActive(true);
    NavMeshAgent agent = unit.GetComponent<NavMeshAgent>();
    if (agent != null && agent.isActiveAndEnabled)
      agent.Warp(position);
    unit.Init(stats);
    StartCoroutine(Spawn(unit, stats, unitPath != null ? unitPath : path, side, position, isExitMove, isNew));
    return unit;
  }

  /// <summary>
  /// A new instance waits a frame so its components have run Start (and subscribed) before the
  /// spawn events. The spawn ends on the frame after Base.Spawn has finished.
  /// </summary>
  private IEnumerator Spawn(UnitBase unit, UnitStats stats, Path unitPath, int side, Vector3 position, bool isExitMove, bool isNew)
  {
    if (isNew)
      yield return null;
    unit.SpawnItselfStart(side, position, unitPath, stats.model);
    if (isExitMove)
      unit.IsExitMove = true;
    yield return null;
    // A hydra's child is made attackable before its spawn start puts up the black shield: it shows its element shield.
    DefaultUnitVisual visual = unit.GetComponentInChildren<DefaultUnitVisual>();
    if (unit.myTarget.EnabledToAttack && visual != null)
      visual.SetShield(((UnitTarget)unit.myTarget).MyElement.EType);
    unit.SpawnEnd();
  }

  /// <summary>
  /// Takes back a unit whose death has ended; it waits, inactive, for its next spawn.
  /// </summary>
  public void CollectUnit(UnitBase unit)
  {
    if (unit == null)
      return;
    unit.gameObject.SetActive(false);
    if (!freeUnits.Contains(unit))
      freeUnits.Push(unit);
  }

  private UnitBase TakeUnit(out bool isNew)
  {
    while (freeUnits.Count > 0)
    {
      UnitBase free = freeUnits.Pop();
      if (free != null)
      {
        isNew = false;
        return free;
      }
    }
    isNew = true;
    return Instantiate(unitPrefab).GetComponent<UnitBase>();
  }

  /// <summary>
  /// Health of a unit and of every unit it splits into.
  /// </summary>
  private static float TotalHp(UnitStats stats)
  {
    float hp = stats.MaxHp;
    HydraStats hydra = stats as HydraStats;
    if (hydra != null)
      foreach (var child in hydra.childs)
        hp += TotalHp(child);
    return hp;
  }

  private void BuildWaves()
  {
    waves.Clear();
    if (unitPool == null)
      return;
    foreach (var stats in unitPool.units)
    {
      if (stats == null)
        continue;
      if (waves.Count == 0 || waves[waves.Count - 1][0] != stats)
        waves.Add(new List<UnitStats>());
      waves[waves.Count - 1].Add(stats);
    }
  }

  private static Mission FindMission()
  {
    if (MissionManager.Link == null || MissionManager.Link.listMission == null)
      return null;
    string scene = SceneManager.GetActiveScene().name;
    foreach (var mission in MissionManager.Link.listMission)
      if (mission != null && mission.LevelName == scene)
        return mission;
    return null;
  }

  /// <summary>
  /// The pool named "NewUnitPool_&lt;level&gt;", from the asset manager or the resources.
  /// </summary>
  private static UnitStatsPool FindPool(int level)
  {
    if (MyAssetStaticManager.Link != null && MyAssetStaticManager.Link.unitStatsPoolList.Count > 0)
      return MyAssetStaticManager.Link.GetUnitStatsPoolByLevel(level);
    foreach (var pool in Resources.LoadAll<UnitStatsPool>(""))
      if (pool.name == "NewUnitPool_" + level)
        return pool;
    return null;
  }
}
