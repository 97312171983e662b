// Stand-in for UnityEngine.SocialPlatforms (Unity engine): ISocialPlatform, ILocalUser, IAchievement and the Local
// platform — the sign-in stand-in: its user signs in, reported achievements and scores are kept in memory (readable
// through Local.Reports) and logged, and every callback comes on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms {
  public interface ISocialPlatform {
    ILocalUser localUser { get; }
    void LoadAchievements(Action<IAchievement[]> callback);
    void ReportProgress(string achievementID, double progress, Action<bool> callback);
    void ReportScore(long score, string board, Action<bool> callback);
    void ShowAchievementsUI();
    void ShowLeaderboardUI();
  }

  public interface ILocalUser {
    bool authenticated { get; }
    void Authenticate(Action<bool> callback);
  }

  public interface IAchievement {
    string id { get; }
    double percentCompleted { get; }
    bool completed { get; }
    DateTime lastReportedDate { get; }
  }

  public class Local : ISocialPlatform {
    /// <summary>One report sent to the platform: an achievement's progress or a leaderboard score.</summary>
    public sealed class Report {
      public readonly bool isScore;
      public readonly string id;
      public readonly double value;

      public Report(bool isScore, string id, double value) {
        this.isScore = isScore;
        this.id = id;
        this.value = value;
      }

      public override string ToString() { return (isScore ? "score " : "achievement ") + id + " " + value; }
    }

    static readonly List<Report> reports = new List<Report>();
    static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
    static bool signedIn;

    static Local() {
      Engine.Resetting += () => {
        reports.Clear();
        achievements.Clear();
        signedIn = false;
      };
    }

    /// <summary>Every report accepted so far, in order (cleared by Engine.Reset).</summary>
    public static IList<Report> Reports { get { return reports.AsReadOnly(); } }

    readonly LocalUser user = new LocalUser();

    public virtual ILocalUser localUser { get { return user; } }

    /// <summary>The achievements reported so far (each with its highest progress).</summary>
    public virtual void LoadAchievements(Action<IAchievement[]> callback) {
      IAchievement[] list = new List<Achievement>(achievements.Values).ConvertAll(a => (IAchievement)a).ToArray();
      NextFrame.Post(() => { if (callback != null) callback(list); });
    }

    /// <summary>Records the progress (100 completes it) when the user is signed in; answers whether it was recorded.</summary>
    public virtual void ReportProgress(string achievementID, double progress, Action<bool> callback) {
      bool ok = signedIn;
      if (ok) {
        reports.Add(new Report(false, achievementID, progress));
        Achievement a;
        if (!achievements.TryGetValue(achievementID, out a)) {
          a = new Achievement(achievementID);
          achievements[achievementID] = a;
        }
        a.percent = Math.Max(a.percent, progress);
        a.date = DateTime.Now;
        Debug.Log("Social: achievement " + achievementID + " progress " + progress);
      } else {
        Debug.LogWarning("Social: ReportProgress " + achievementID + " refused, the user is not signed in");
      }
      NextFrame.Post(() => { if (callback != null) callback(ok); });
    }

    /// <summary>Records the score when the user is signed in; answers whether it was recorded.</summary>
    public virtual void ReportScore(long score, string board, Action<bool> callback) {
      bool ok = signedIn;
      if (ok) {
        reports.Add(new Report(true, board, score));
        Debug.Log("Social: score " + score + " on " + board);
      } else {
        Debug.LogWarning("Social: ReportScore on " + board + " refused, the user is not signed in");
      }
      NextFrame.Post(() => { if (callback != null) callback(ok); });
    }

    /// <summary>There is no screen to show; logs what it would list.</summary>
    public virtual void ShowAchievementsUI() {
      List<string> lines = new List<string>();
      foreach (Achievement a in achievements.Values) lines.Add(a.id + " " + a.percent + "%");
      Debug.Log("Social: achievements UI [" + string.Join(", ", lines) + "]");
    }

    public virtual void ShowLeaderboardUI() {
      List<string> lines = new List<string>();
      foreach (Report r in reports) if (r.isScore) lines.Add(r.id + " " + r.value);
      Debug.Log("Social: leaderboard UI [" + string.Join(", ", lines) + "]");
    }

    sealed class LocalUser : ILocalUser {
      public bool authenticated { get { return signedIn; } }

      /// <summary>Signs in; the callback hears success on the next frame.</summary>
      public void Authenticate(Action<bool> callback) {
        NextFrame.Post(() => {
          signedIn = true;
          Debug.Log("Social: local user signed in");
          if (callback != null) callback(true);
        });
      }
    }

    sealed class Achievement : IAchievement {
      public double percent;
      public DateTime date;

      public Achievement(string id) { this.id = id; }

      public string id { get; private set; }
      public double percentCompleted { get { return percent; } }
      public bool completed { get { return percent >= 100.0; } }
      public DateTime lastReportedDate { get { return date; } }
    }
  }
}
