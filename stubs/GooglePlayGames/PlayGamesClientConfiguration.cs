// Stand-in for Google Play Games' PlayGamesClientConfiguration (GooglePlayGames.BasicApi): the client settings made by Builder().Build().
namespace GooglePlayGames.BasicApi {
  /// <summary>Settings for the Play Games client; the game uses the defaults, so there is nothing to keep.</summary>
  public struct PlayGamesClientConfiguration {
    public class Builder {
      public PlayGamesClientConfiguration Build() {
        return new PlayGamesClientConfiguration();
      }
    }
  }
}
