using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The mission list, mission progress and the battle result. The menu and every battle scene
/// hold one; Link is the one of the current scene. Progress is kept in PlayerPrefs: the number
/// of completed missions and the best stars of each mission.
/// </summary>
public class MissionManager : MonoBehaviour {
  public static MissionManager Link;

  public List<Mission> listMission = new List<Mission>();

  /// <summary>
  /// Sides passed with "Game_End" and "Game_Result": Base.OnGameResult removes the objects of the
  /// side passed, so a win passes playerSide, the units' side (0), and a defeat enemySide, the
  /// towers' side (1).
  /// </summary>
  [SerializeField]
  private int playerSide = 0;
  [SerializeField]
  private int enemySide = 1;

  private const string MissionCompliteKey = "mission_complite_count";
  private const string MissionStarsKey = "mission_stars_";

  /// <summary>
  /// Index of the mission started last; kept across scene loads.
  /// </summary>
  private static int currentMission;

  /// <summary>
  /// Set by the first result of a battle; later reports (a defeat is reported on every death)
  /// are ignored.
  /// </summary>
  private bool resultSent;

  private void Awake() {
    Link = this;
    Messenger<int, int>.AddListener("end_game_event", EndGame);
    Messenger<IBaseInfo>.AddListener("Object_Die_Start", ObjectDieStart);
  }

  private void OnDestroy() {
    Messenger<int, int>.RemoveListener("end_game_event", EndGame);
    Messenger<IBaseInfo>.RemoveListener("Object_Die_Start", ObjectDieStart);
    if (Link == this) {
      Link = null;
    }
  }

  public int GetCountMissionComplite() {
    return PlayerPrefs.GetInt(MissionCompliteKey, 0);
  }

  /// <summary>
  /// Marks the first level missions as completed.
  /// </summary>
  public void SetOpenMission(int level) {
    PlayerPrefs.SetInt(MissionCompliteKey, level);
    PlayerPrefs.Save();
  }

  /// <summary>
  /// Gold of the last completed mission, or 0 when none is completed.
  /// </summary>
  public int GetGoldOnLastMissionComlite() {
    int last = Mathf.Min(GetCountMissionComplite(), listMission.Count) - 1;
    return last >= 0 ? listMission[last].Gold : 0;
  }

  public int GetMissionStars(int index) {
    return PlayerPrefs.GetInt(MissionStarsKey + index, 0);
  }

  /// <summary>
  /// Makes the first mission the current one; the caller loads its scene.
  /// </summary>
  public void SetFirstMission() {
    SetMissionData(0);
  }

  /// <summary>
  /// Sends the mission's souls and energy, then loads its level scene behind the loading view.
  /// </summary>
  public void StartMission(int index) {
    if (index < 0 || index >= listMission.Count) {
      return;
    }
    SetMissionData(index);
    StatisticsManager.Link.GAMES_PLAYED++;
    Messenger.Broadcast("show_loading_view", MessengerMode.DONT_REQUIRE_LISTENER);
    // A battle starts at normal speed even when a menu tooltip paused the time.
    Time.timeScale = 1;
    SceneManager.LoadSceneAsync(listMission[index].LevelName);
  }

  private void SetMissionData(int index) {
    currentMission = index;
    if (index < listMission.Count) {
      Mission mission = listMission[index];
      Messenger<int, int>.Broadcast("set_misssion_start_data", mission.CountSoul, mission.StartEnergy);
    }
  }

  /// <summary>
  /// The mission being played: the current one when its level is the active scene, else the
  /// first mission of the active scene, else the current one; -1 when there is none.
  /// </summary>
  private int GetPlayedMission() {
    string scene = SceneManager.GetActiveScene().name;
    if (currentMission < listMission.Count && listMission[currentMission].LevelName == scene) {
      return currentMission;
    }
    for (int i = 0; i < listMission.Count; i++) {
      if (listMission[i].LevelName == scene) {
        return i;
      }
    }
    return currentMission < listMission.Count ? currentMission : -1;
  }

  /// <summary>
  /// Three stars when no soul was lost, two when at least half are left, one otherwise; no soul
  /// left is a defeat.
  /// </summary>
  public static int GetStars(int maxSoul, int soulsLeft) {
    if (maxSoul <= 0 || soulsLeft <= 0) {
      return 0;
    }
    if (soulsLeft >= maxSoul) {
      return 3;
    }
    return soulsLeft * 2 >= maxSoul ? 2 : 1;
  }

  /// <summary>
  /// A win grants the mission's gold and its crystals per star and records the completion and
  /// the best stars; a defeat grants nothing. Then the battle is ended for every object and the
  /// end window is asked for.
  /// </summary>
  private void EndGame(int maxSoul, int soulsLeft) {
    if (resultSent) {
      return;
    }
    resultSent = true;

    int stars = GetStars(maxSoul, soulsLeft);
    int gold = 0;
    int crystal = 0;
    int index = GetPlayedMission();
    if (stars > 0 && index >= 0) {
      Mission mission = listMission[index];
      gold = mission.Gold;
      crystal = mission.CrystalPerStar * stars;
      Messenger<int, ResourceOrigin>.Broadcast("add_gold_event", gold, ResourceOrigin.Earned, MessengerMode.DONT_REQUIRE_LISTENER);
      Messenger<int, ResourceOrigin>.Broadcast("add_crystal_event", crystal, ResourceOrigin.Earned, MessengerMode.DONT_REQUIRE_LISTENER);
      if (stars > GetMissionStars(index)) {
        PlayerPrefs.SetInt(MissionStarsKey + index, stars);
      }
      if (GetCountMissionComplite() < index + 1) {
        SetOpenMission(index + 1);
      }
    }

    StatisticsManager.Link.LAST_GAME_STARS = stars;
    StatisticsManager.Link.LAST_GAME_SOUL_SAFE = Mathf.Max(soulsLeft, 0);

    int winner = stars > 0 ? playerSide : enemySide;
    Messenger<int>.Broadcast("Game_End", winner, MessengerMode.DONT_REQUIRE_LISTENER);
    Messenger<GameResultEnum, int>.Broadcast("Game_Result", GameResultEnum.WIN, winner, MessengerMode.DONT_REQUIRE_LISTENER);
    Messenger<int, int, int>.Broadcast("level_complite", stars, gold, crystal);
  }

  /// <summary>
  /// Counts killed enemies until the battle ends; units leaving through the exit are not
  /// reported here.
  /// </summary>
  private void ObjectDieStart(IBaseInfo info) {
    if (!resultSent && info is UnitBase) {
      StatisticsManager.Link.ENEMIES_KILLED++;
    }
  }
}
