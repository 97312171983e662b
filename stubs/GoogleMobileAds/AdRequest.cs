// Stand-in for Google Mobile Ads' AdRequest (GoogleMobileAds.Api): an ad request made by Builder().Build().
namespace GoogleMobileAds.Api {
  /// <summary>A request for an ad; the game sets no targeting.</summary>
  public class AdRequest {
    private AdRequest() {
    }

    public class Builder {
      public AdRequest Build() {
        return new AdRequest();
      }
    }
  }
}
