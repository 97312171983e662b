// Stand-in for Google Mobile Ads' MobileAds (GoogleMobileAds.Api): SDK start-up with the app id (no network here).
using UnityEngine;

namespace GoogleMobileAds.Api {
  public static class MobileAds {
    private static string appId;
    private static bool hooked;

    public static void Initialize(string appId) {
      if (!hooked) {
        hooked = true;
        Engine.Resetting += () => MobileAds.appId = null;
      }
      MobileAds.appId = appId;
    }
  }
}
