// Stand-in for Google Play Games' PlayGamesClientConfiguration (GooglePlayGames.BasicApi): the client settings made by Builder().Build().
namespace GooglePlayGames.BasicApi {
  /// <summary>Settings for the Play Games client; the game uses the defaults.</summary>
  public struct PlayGamesClientConfiguration {
    /// <summary>The defaults, as Builder().Build() makes them.</summary>
    public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

    private bool built;

    public class Builder {
      public PlayGamesClientConfiguration Build() {
        PlayGamesClientConfiguration c = new PlayGamesClientConfiguration();
        c.built = true;
        return c;
      }
    }
  }
}
