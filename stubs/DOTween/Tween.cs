// Stand-in for DOTween's Tween base class (DG.Tweening): delay, loops, play state, completion and the onComplete callback shared by tweeners and sequences.
using System;
using UnityEngine;

namespace DG.Tweening {
  /// <summary>
  /// A tween plays from creation. Its time runs after its delay through all its loops; at the end it fires
  /// onComplete once and is killed (DOTween's auto-kill). Kill stops it without the callback.
  /// </summary>
  public abstract class Tween {
    /// <summary>Called once when the last loop ends (or on Complete). OnComplete(...) replaces it; += adds to it.</summary>
    public TweenCallback onComplete;

    internal float delay;
    internal int loops = 1;
    internal LoopType loopType = LoopType.Restart;
    internal bool isIndependentUpdate;
    internal bool isRelative;
    internal bool isSpeedBased;

    internal bool active = true;
    internal bool isPlaying = true;
    internal bool isComplete;
    internal bool startupDone;
    internal bool inSequence;

    /// <summary>Times this close to an end count as the end, so float sums of frame times finish on the expected frame.</summary>
    private const float Epsilon = 1e-4f;

    private float delayElapsed;
    private float position;
    private float lastNestedPosition = -1f;

    /// <summary>Length of one loop, in seconds.</summary>
    internal abstract float LoopDuration { get; }

    /// <summary>Reads the start values; false when the target is gone and the tween must die.</summary>
    internal abstract bool Startup();

    /// <summary>Shows the state at loopTime (0..LoopDuration, already mirrored for a Yoyo loop) of loop loopIndex.</summary>
    internal abstract void Render(float loopTime, int loopIndex);

    /// <summary>True when the tween's target object has been destroyed.</summary>
    internal virtual bool TargetGone() {
      return false;
    }

    internal float FullDuration {
      get { return loops < 0 ? float.PositiveInfinity : LoopDuration * loops; }
    }

    /// <summary>Length inside a sequence: its delay plus all loops; an endless tween plays once there.</summary>
    internal float NestedDuration {
      get { return delay + (loops < 0 ? LoopDuration : FullDuration); }
    }

    /// <summary>One frame of a tween that is not inside a sequence.</summary>
    internal void Advance(float dt) {
      if (!active || !isPlaying) return;
      if (delayElapsed < delay) {
        delayElapsed += dt;
        if (delayElapsed < delay - Epsilon) return;
        dt = Math.Max(0f, delayElapsed - delay);
        delayElapsed = delay;
      }
      if (!Started()) return;
      if (TargetGone()) {
        KillNow();
        return;
      }
      float full = FullDuration;
      position += dt;
      if (position > full - Epsilon) position = full;
      Goto(position, loops);
      if (!active) return;
      if (position >= full) Finish();
    }

    /// <summary>Moves a tween that sits in a sequence to pos seconds after its place in the sequence.</summary>
    internal void GotoNested(float pos) {
      if (!active) return;
      float p = pos - delay;
      if (p < 0f) {
        if (!startupDone) return;
        p = 0f;
      }
      int nestedLoops = loops < 0 ? 1 : loops;
      float full = LoopDuration * nestedLoops;
      if (p > full - Epsilon) p = full;
      if (p == lastNestedPosition) return;
      lastNestedPosition = p;
      if (!Started()) return;
      if (TargetGone()) return;
      Goto(p, nestedLoops);
      if (!active) return;
      bool done = p >= full;
      if (done && !isComplete) {
        isComplete = true;
        Fire(onComplete);
      } else if (!done) {
        isComplete = false;
      }
    }

    /// <summary>Reads the start values the first time; a tween that cannot start is killed.</summary>
    private bool Started() {
      if (startupDone) return true;
      startupDone = true;
      if (Startup()) return true;
      KillNow();
      return false;
    }

    private void Goto(float pos, int loopCount) {
      float d = LoopDuration;
      if (d <= 0f) {
        Render(d, loopCount < 0 ? 0 : loopCount - 1);
        return;
      }
      int idx = (int)Math.Floor(pos / d);
      float local = pos - idx * d;
      if (loopCount >= 0 && idx >= loopCount) {
        idx = loopCount - 1;
        local = d;
      }
      float t = (loopType == LoopType.Yoyo && idx % 2 == 1) ? d - local : local;
      Render(t, idx);
    }

    /// <summary>Jumps to the end of the last loop and fires onComplete; nothing for a finished, killed, endless or nested tween.</summary>
    internal void CompleteNow() {
      if (!active || isComplete || inSequence || loops < 0) return;
      delayElapsed = delay;
      if (!Started()) return;
      position = FullDuration;
      Goto(position, loops);
      if (!active) return;
      Finish();
    }

    private void Finish() {
      isComplete = true;
      Deactivate();
      DOTween.Remove(this);
      Fire(onComplete);
    }

    internal void KillNow() {
      Deactivate();
      DOTween.Remove(this);
    }

    internal virtual void Deactivate() {
      active = false;
      isPlaying = false;
    }

    /// <summary>A callback's exception is logged, as Unity logs one thrown in an Update, and the frame goes on.</summary>
    internal static void Fire(TweenCallback callback) {
      if (callback == null) return;
      try {
        callback();
      } catch (Exception e) {
        Debug.LogException(e);
      }
    }
  }

  /// <summary>A tween of one value from a start to an end (made by DOTween.To and the shortcuts).</summary>
  public abstract class Tweener : Tween {
  }
}
