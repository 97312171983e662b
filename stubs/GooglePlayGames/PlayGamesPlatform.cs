// Stand-in for Google Play Games' PlayGamesPlatform (GooglePlayGames): the Social platform; Activate() makes it UnityEngine.Social.Active. Sign-in and reports are the Social stand-in's (SocialPlatforms.Local).
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
  public class PlayGamesPlatform : Local {
    private static PlayGamesPlatform sInstance;
    private static bool hooked;

    private PlayGamesPlatform() {
    }

    /// <summary>The platform, made on first use (or by InitializeInstance).</summary>
    public static PlayGamesPlatform Instance {
      get {
        if (sInstance == null) {
          Hook();
          sInstance = new PlayGamesPlatform();
        }
        return sInstance;
      }
    }

    /// <summary>Makes the platform, unless it already exists.</summary>
    public static void InitializeInstance(PlayGamesClientConfiguration configuration) {
      if (sInstance != null) {
        Debug.LogWarning("PlayGamesPlatform already initialized. Ignoring this call.");
        return;
      }
      _ = Instance;
    }

    /// <summary>Sets Social.Active to the platform and returns it.</summary>
    public static PlayGamesPlatform Activate() {
      PlayGamesPlatform p = Instance;
      Social.Active = p;
      return p;
    }

    private static void Hook() {
      if (hooked) return;
      hooked = true;
      Engine.Resetting += () => sInstance = null;
    }
  }
}
