// Stand-in for Google Mobile Ads' MobileAds (GoogleMobileAds.Api): SDK start-up with the app id (no network here).
namespace GoogleMobileAds.Api {
  public static class MobileAds {
    /// <summary>Nothing to start: there is no network.</summary>
    public static void Initialize(string appId) {
    }
  }
}
