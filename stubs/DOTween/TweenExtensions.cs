// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions (DG.Tweening): chained settings, sequence building and control of a tween (Kill, Complete, Pause, Play).
namespace DG.Tweening {
  /// <summary>Settings chained on a new tween; each returns the same tween. A null tween is passed through.</summary>
  public static class TweenSettingsExtensions {
    /// <summary>-1 loops forever; 0 counts as 1.</summary>
    public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween {
      if (t == null || !t.active || t.inSequence) return t;
      if (loops < -1) loops = -1;
      if (loops == 0) loops = 1;
      t.loops = loops;
      t.loopType = loopType;
      return t;
    }

    /// <summary>True: the tween runs on unscaled time, so it keeps playing while Time.timeScale is 0.</summary>
    public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween {
      if (t == null || !t.active) return t;
      t.isIndependentUpdate = isIndependentUpdate;
      return t;
    }

    /// <summary>Replaces onComplete.</summary>
    public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
      if (t == null || !t.active) return t;
      t.onComplete = action;
      return t;
    }

    public static T SetDelay<T>(this T t, float delay) where T : Tween {
      if (t == null || !t.active || t.startupDone) return t;
      t.delay = delay;
      return t;
    }

    /// <summary>The end value becomes an offset from the start value read when the tween starts.</summary>
    public static T SetRelative<T>(this T t) where T : Tween {
      if (t == null || !t.active || t.startupDone) return t;
      t.isRelative = true;
      return t;
    }

    /// <summary>The duration argument becomes a speed in units per second (ignored inside a sequence).</summary>
    public static T SetSpeedBased<T>(this T t) where T : Tween {
      if (t == null || !t.active || t.startupDone) return t;
      t.isSpeedBased = true;
      return t;
    }

    /// <summary>Adds t at the end of the sequence.</summary>
    public static Sequence Append(this Sequence s, Tween t) {
      if (s == null || !s.active) return s;
      s.AppendAt(t);
      return s;
    }

    /// <summary>Adds t at the start time of the last tween or interval added.</summary>
    public static Sequence Join(this Sequence s, Tween t) {
      if (s == null || !s.active) return s;
      s.JoinAt(t);
      return s;
    }

    /// <summary>Adds t at an absolute time in the sequence.</summary>
    public static Sequence Insert(this Sequence s, float atPosition, Tween t) {
      if (s == null || !s.active) return s;
      s.Place(atPosition, t);
      return s;
    }

    /// <summary>Adds an empty gap at the end of the sequence.</summary>
    public static Sequence AppendInterval(this Sequence s, float interval) {
      if (s == null || !s.active) return s;
      s.Interval(interval);
      return s;
    }
  }

  /// <summary>Control of a tween. Every call accepts null or a killed tween and then does nothing.</summary>
  public static class TweenExtensions {
    /// <summary>Stops the tween where it is; with complete, it first jumps to its end and fires onComplete.</summary>
    public static void Kill(this Tween t, bool complete = false) {
      if (t == null || !t.active) return;
      if (complete) t.CompleteNow();
      if (t.active) t.KillNow();
    }

    /// <summary>Jumps to the end value and fires onComplete (not for endless loops).</summary>
    public static void Complete(this Tween t) {
      if (t == null) return;
      t.CompleteNow();
    }

    /// <summary>True once the tween has played to its end (a killed tween that never finished is not complete).</summary>
    public static bool IsComplete(this Tween t) {
      return t != null && t.isComplete;
    }

    /// <summary>Length in seconds without the delay; with includeLoops, all loops (infinity for endless ones).</summary>
    public static float Duration(this Tween t, bool includeLoops = true) {
      if (t == null) return 0f;
      return includeLoops ? t.FullDuration : t.LoopDuration;
    }

    public static T Pause<T>(this T t) where T : Tween {
      if (t == null || !t.active) return t;
      t.isPlaying = false;
      return t;
    }

    public static T Play<T>(this T t) where T : Tween {
      if (t == null || !t.active) return t;
      t.isPlaying = true;
      return t;
    }
  }
}
