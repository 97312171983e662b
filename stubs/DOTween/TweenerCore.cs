// Stand-in for DOTween's TweenerCore (DG.Tweening): the value tween behind DOTween.To and the Transform shortcuts, with linear easing, relative and speed-based ends.
using System;
using UnityEngine;

namespace DG.Tweening {
  /// <summary>Arithmetic on one tweened value type.</summary>
  internal sealed class TweenOps<T> {
    public Func<T, T, float, T> Lerp;
    public Func<T, T, T> Add;
    public Func<T, T, T> Sub;
    public Func<T, float, T> Scale;
    public Func<T, T, float> Distance;
    /// <summary>Optional: turns an absolute end into the one actually reached (rotations take the short way).</summary>
    public Func<T, T, T> AdjustEnd;
  }

  internal static class TweenMath {
    public static readonly TweenOps<float> FloatOps = new TweenOps<float> {
      Lerp = (a, b, f) => a + (b - a) * f,
      Add = (a, b) => a + b,
      Sub = (a, b) => a - b,
      Scale = (a, k) => a * k,
      Distance = (a, b) => Math.Abs(b - a)
    };

    public static readonly TweenOps<Vector3> Vector3Ops = new TweenOps<Vector3> {
      Lerp = Vector3.LerpUnclamped,
      Add = (a, b) => a + b,
      Sub = (a, b) => a - b,
      Scale = (a, k) => a * k,
      Distance = (a, b) => (b - a).magnitude
    };

    /// <summary>Euler angles: each axis turns by at most 180 degrees (DOTween's RotateMode.Fast).</summary>
    public static readonly TweenOps<Vector3> EulerOps = new TweenOps<Vector3> {
      Lerp = Vector3Ops.Lerp,
      Add = Vector3Ops.Add,
      Sub = Vector3Ops.Sub,
      Scale = Vector3Ops.Scale,
      Distance = Vector3Ops.Distance,
      AdjustEnd = (s, e) => new Vector3(s.x + Wrap(e.x - s.x), s.y + Wrap(e.y - s.y), s.z + Wrap(e.z - s.z))
    };

    public static readonly TweenOps<Color> ColorOps = new TweenOps<Color> {
      Lerp = (a, b, f) => new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f),
      Add = (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a),
      Sub = (a, b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a),
      Scale = (a, k) => new Color(a.r * k, a.g * k, a.b * k, a.a * k),
      Distance = (a, b) => (float)Math.Sqrt((b.r - a.r) * (b.r - a.r) + (b.g - a.g) * (b.g - a.g) + (b.b - a.b) * (b.b - a.b) + (b.a - a.a) * (b.a - a.a))
    };

    private static float Wrap(float degrees) {
      degrees %= 360f;
      if (degrees > 180f) degrees -= 360f;
      if (degrees < -180f) degrees += 360f;
      return degrees;
    }
  }

  /// <summary>
  /// Reads the start from the getter when it starts (after the delay), then writes the linear blend to the
  /// setter each frame. With a target (the shortcuts), a destroyed target kills the tween silently.
  /// </summary>
  internal sealed class TweenerCore<T> : Tweener {
    private readonly DOGetter<T> getter;
    private readonly DOSetter<T> setter;
    private readonly T endValue;
    private readonly float duration;
    private readonly TweenOps<T> ops;
    private readonly Component target;
    private readonly bool hasTarget;

    private T start;
    private T end;
    private float speedDuration;

    internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, TweenOps<T> ops, Component target) {
      this.getter = getter;
      this.setter = setter;
      this.endValue = endValue;
      this.duration = duration;
      this.ops = ops;
      this.target = target;
      hasTarget = !ReferenceEquals(target, null);
    }

    /// <summary>Speed-based (not inside a sequence): distance divided by the speed given as duration.</summary>
    internal override float LoopDuration {
      get { return isSpeedBased && !inSequence && startupDone ? speedDuration : duration; }
    }

    internal override bool TargetGone() {
      return hasTarget && (target == null || target.gameObject == null);
    }

    internal override bool Startup() {
      if (TargetGone()) return false;
      try {
        start = getter();
      } catch (Exception e) {
        if (!DOTween.useSafeMode) throw;
        DOTween.Warn("a tween's getter failed and the tween was killed: " + e.Message);
        return false;
      }
      if (isRelative) {
        end = ops.Add(start, endValue);
      } else {
        end = ops.AdjustEnd != null ? ops.AdjustEnd(start, endValue) : endValue;
      }
      if (isSpeedBased && !inSequence) {
        speedDuration = duration > 0f ? ops.Distance(start, end) / duration : 0f;
      }
      return true;
    }

    internal override void Render(float loopTime, int loopIndex) {
      float d = LoopDuration;
      float f = d > 0f ? loopTime / d : 1f;
      T value = ops.Lerp(start, end, f);
      if (loopType == LoopType.Incremental && loopIndex > 0) {
        value = ops.Add(value, ops.Scale(ops.Sub(end, start), loopIndex));
      }
      try {
        setter(value);
      } catch (Exception e) {
        if (!DOTween.useSafeMode) throw;
        DOTween.Warn("a tween's setter failed and the tween was killed: " + e.Message);
        if (inSequence) active = false;
        else KillNow();
      }
    }
  }
}
