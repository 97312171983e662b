// Stand-in for DOTween's small types (DG.Tweening): callback and getter/setter delegates, LoopType, LogBehaviour, Ease, IDOTweenInit.
namespace DG.Tweening {
  /// <summary>A callback without arguments (OnComplete).</summary>
  public delegate void TweenCallback();

  /// <summary>Reads the tweened value; called once when the tween starts (after its delay).</summary>
  public delegate T DOGetter<out T>();

  /// <summary>Writes the tweened value every frame.</summary>
  public delegate void DOSetter<in T>(T pNewValue);

  /// <summary>How a looping tween repeats: from the start, back and forth, or adding up each loop's change.</summary>
  public enum LoopType {
    Restart,
    Yoyo,
    Incremental
  }

  /// <summary>What DOTween logs; with ErrorsOnly the safe-mode warnings are not written.</summary>
  public enum LogBehaviour {
    Default,
    ErrorsOnly
  }

  /// <summary>Easing: every tween of this stand-in is linear; the game only names the type.</summary>
  public enum Ease {
  }

  /// <summary>Returned by DOTween.Init.</summary>
  public interface IDOTweenInit {
  }
}
