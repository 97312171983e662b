// Stand-in for UnityEngine.Social (Unity engine): the static front of the active social platform (sign-in,
// achievements, leaderboard); it defaults to UnityEngine.SocialPlatforms.Local.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {
  public static class Social {
    static ISocialPlatform active;

    static Social() {
      Engine.Resetting += () => active = null;
    }

    /// <summary>The platform every call goes to (a Local one unless another was activated).</summary>
    public static ISocialPlatform Active {
      get {
        if (active == null) active = new Local();
        return active;
      }
      set { active = value; }
    }

    public static ILocalUser localUser { get { return Active.localUser; } }

    public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }
    public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
    public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
    public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
  }
}
