// Stand-in for DOTween's static DOTween class (DG.Tweening): creates tweens and sequences and advances every running tween once a frame from Engine.Updated.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening {
  /// <summary>
  /// Tweens play as soon as they are created. Each Engine.Updated advances them by Time.deltaTime, or by
  /// Time.unscaledDeltaTime for those with SetUpdate(true). Engine.Resetting kills all of them.
  /// </summary>
  public static class DOTween {
    private static readonly List<Tween> running = new List<Tween>();
    private static bool hooked;

    /// <summary>When true (the default), an exception thrown by a tween's getter or setter kills that tween instead of reaching the frame loop.</summary>
    public static bool useSafeMode = true;
    public static LogBehaviour logBehaviour = LogBehaviour.Default;

    private sealed class InitResult : IDOTweenInit {
    }

    /// <summary>Optional setup; the stand-in never recycles tweens, so the first argument is only accepted.</summary>
    public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) {
      Hook();
      if (useSafeMode.HasValue) DOTween.useSafeMode = useSafeMode.Value;
      if (logBehaviour.HasValue) DOTween.logBehaviour = logBehaviour.Value;
      return new InitResult();
    }

    public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) {
      return Add(new TweenerCore<float>(getter, setter, endValue, duration, TweenMath.FloatOps, null));
    }

    public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) {
      return Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, TweenMath.Vector3Ops, null));
    }

    public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) {
      return Add(new TweenerCore<Color>(getter, setter, endValue, duration, TweenMath.ColorOps, null));
    }

    /// <summary>Virtual tween: goes from startValue to endValue, handing each value to the setter.</summary>
    public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) {
      return Add(new TweenerCore<float>(() => startValue, setter, endValue, duration, TweenMath.FloatOps, null));
    }

    public static Sequence Sequence() {
      return Add(new Sequence());
    }

    internal static T Add<T>(T t) where T : Tween {
      Hook();
      running.Add(t);
      return t;
    }

    internal static void Remove(Tween t) {
      running.Remove(t);
    }

    internal static void Warn(string message) {
      if (logBehaviour != LogBehaviour.ErrorsOnly) Debug.LogWarning("DOTween: " + message);
    }

    private static void Hook() {
      if (hooked) return;
      hooked = true;
      Engine.Updated += Update;
      Engine.Resetting += KillAllSilently;
    }

    private static void Update() {
      if (running.Count == 0) return;
      // Tweens made by callbacks during this pass start on the next frame.
      Tween[] now = running.ToArray();
      for (int i = 0; i < now.Length; i++) {
        Tween t = now[i];
        if (!t.active || t.inSequence) continue;
        t.Advance(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
      }
    }

    private static void KillAllSilently() {
      Tween[] all = running.ToArray();
      running.Clear();
      for (int i = 0; i < all.Length; i++) all[i].Deactivate();
      useSafeMode = true;
      logBehaviour = LogBehaviour.Default;
    }
  }
}
