using UnityEngine;

/// <summary>
/// Play counters read by the achievements; each is kept in PlayerPrefs under its own name, so
/// the counters survive restarts.
/// </summary>
public class StatisticsManager {
  private static StatisticsManager link;

  /// <summary>
  /// Created on first use; the values live in PlayerPrefs, not in the instance.
  /// </summary>
  public static StatisticsManager Link {
    get {
      if (link == null) {
        link = new StatisticsManager();
      }
      return link;
    }
  }

  public int GAMES_PLAYED {
    get { return PlayerPrefs.GetInt("GAMES_PLAYED", 0); }
    set { PlayerPrefs.SetInt("GAMES_PLAYED", value); }
  }

  public int LEVELS_COMPLETED {
    set { PlayerPrefs.SetInt("LEVELS_COMPLETED", value); }
  }

  public int ENEMIES_KILLED {
    get { return PlayerPrefs.GetInt("ENEMIES_KILLED", 0); }
    set { PlayerPrefs.SetInt("ENEMIES_KILLED", value); }
  }

  public int DOOR_OPENED {
    get { return PlayerPrefs.GetInt("DOOR_OPENED", 0); }
  }

  /// <summary>
  /// Stars of the last finished battle; 0 after a defeat.
  /// </summary>
  public int LAST_GAME_STARS {
    get { return PlayerPrefs.GetInt("LAST_GAME_STARS", 0); }
    set { PlayerPrefs.SetInt("LAST_GAME_STARS", value); }
  }

  /// <summary>
  /// Souls still kept at the end of the last battle.
  /// </summary>
  public int LAST_GAME_SOUL_SAFE {
    get { return PlayerPrefs.GetInt("LAST_GAME_SOUL_SAFE", 0); }
    set { PlayerPrefs.SetInt("LAST_GAME_SOUL_SAFE", value); }
  }
}
