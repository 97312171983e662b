// Stand-in for DOTween's Sequence (DG.Tweening): a tween that plays other tweens and intervals on one timeline.
using System.Collections.Generic;

namespace DG.Tweening {
  /// <summary>
  /// Nested tweens leave the running list and are driven by the sequence's time; their own Pause and
  /// Play no longer matter, and each one's onComplete fires when the timeline passes its end.
  /// </summary>
  public sealed class Sequence : Tween {
    private struct Entry {
      public float start;
      public Tween tween;
    }

    private readonly List<Entry> entries = new List<Entry>();
    private float duration;
    private float lastStart;

    internal Sequence() {
    }

    internal override float LoopDuration {
      get { return duration; }
    }

    internal override bool Startup() {
      return true;
    }

    /// <summary>Places t at the given time; a killed, already nested or null tween is refused with a warning.</summary>
    internal void Place(float at, Tween t) {
      if (t == null || !t.active || t.inSequence || t == this) {
        DOTween.Warn("a tween that is null, killed or already in a sequence cannot be added to a sequence");
        return;
      }
      t.inSequence = true;
      t.isPlaying = true;
      DOTween.Remove(t);
      entries.Add(new Entry { start = at, tween = t });
      lastStart = at;
      float end = at + t.NestedDuration;
      if (end > duration) duration = end;
    }

    internal void AppendAt(Tween t) {
      Place(duration, t);
    }

    internal void JoinAt(Tween t) {
      Place(lastStart, t);
    }

    internal void Interval(float interval) {
      lastStart = duration;
      duration += interval;
    }

    internal override void Render(float loopTime, int loopIndex) {
      Entry[] now = entries.ToArray();
      for (int i = 0; i < now.Length; i++) {
        now[i].tween.GotoNested(loopTime - now[i].start);
        if (!active) return;
      }
    }

    internal override void Deactivate() {
      base.Deactivate();
      for (int i = 0; i < entries.Count; i++) entries[i].tween.Deactivate();
    }
  }
}
