// Stand-in for Google Mobile Ads' RewardBasedVideoAd (GoogleMobileAds.Api): the rewarded video singleton; loads and, when shown, rewards, each on the next Engine.Updated. No network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api {
  /// <summary>
  /// LoadAd raises OnAdLoaded on the next Engine.Updated and leaves the ad loaded. Show on a loaded ad
  /// unloads it and raises OnAdRewarded (Type "coins", Amount 1) on the next Engine.Updated; Show without a
  /// loaded ad does nothing. Engine.Resetting drops the loaded ad and anything pending.
  /// </summary>
  public class RewardBasedVideoAd {
    private static RewardBasedVideoAd instance;

    private readonly List<Action> pending = new List<Action>();
    private bool loaded;
    private bool loading;

    public event EventHandler<EventArgs> OnAdLoaded;
    public event EventHandler<Reward> OnAdRewarded;

    private RewardBasedVideoAd() {
      Engine.Updated += Tick;
      Engine.Resetting += Clear;
    }

    public static RewardBasedVideoAd Instance {
      get {
        if (instance == null) instance = new RewardBasedVideoAd();
        return instance;
      }
    }

    /// <summary>Asks for an ad for the unit; it is ready on the next frame.</summary>
    public void LoadAd(AdRequest request, string adUnitId) {
      if (loading) return;
      loading = true;
      pending.Add(() => {
        loading = false;
        loaded = true;
        EventHandler<EventArgs> h = OnAdLoaded;
        if (h != null) h(this, EventArgs.Empty);
      });
    }

    /// <summary>Plays the loaded ad to its end: the reward comes on the next frame.</summary>
    public void Show() {
      if (!loaded) return;
      loaded = false;
      pending.Add(() => {
        EventHandler<Reward> h = OnAdRewarded;
        if (h != null) h(this, new Reward { Type = "coins", Amount = 1.0 });
      });
    }

    private void Tick() {
      if (pending.Count == 0) return;
      Action[] now = pending.ToArray();
      pending.Clear();
      for (int i = 0; i < now.Length; i++) now[i]();
    }

    private void Clear() {
      pending.Clear();
      loaded = false;
      loading = false;
    }
  }
}
