// Stand-in for Google Play Games' PlayGamesPlatform (GooglePlayGames): the Social platform; Activate() makes it UnityEngine.Social.Active. Sign-in and reports are the Social stand-in's (SocialPlatforms.Local).
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {
  public class PlayGamesPlatform : Local {
    private static PlayGamesPlatform sInstance;
    private static PlayGamesClientConfiguration sConfiguration = PlayGamesClientConfiguration.DefaultConfiguration;
    private static bool hooked;

    private readonly PlayGamesClientConfiguration configuration;

    private PlayGamesPlatform(PlayGamesClientConfiguration configuration) {
      this.configuration = configuration;
    }

    /// <summary>The platform, made on first use with the configuration given to InitializeInstance (or the defaults).</summary>
    public static PlayGamesPlatform Instance {
      get {
        if (sInstance == null) {
          Hook();
          sInstance = new PlayGamesPlatform(sConfiguration);
        }
        return sInstance;
      }
    }

    /// <summary>Makes the platform with this configuration, unless it already exists.</summary>
    public static void InitializeInstance(PlayGamesClientConfiguration configuration) {
      if (sInstance != null) {
        Debug.LogWarning("PlayGamesPlatform already initialized. Ignoring this call.");
        return;
      }
      sConfiguration = configuration;
      PlayGamesPlatform unused = Instance;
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
      Engine.Resetting += () => {
        sInstance = null;
        sConfiguration = PlayGamesClientConfiguration.DefaultConfiguration;
      };
    }
  }
}
