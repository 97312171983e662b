// Stand-in for Unity's yield instructions and Coroutine (Unity engine): what a coroutine can wait on.
using System.Collections;

namespace UnityEngine {
  /// <summary>Base of the things a coroutine can yield.</summary>
  public class YieldInstruction { }

  /// <summary>Waits the given seconds of scaled time (never completes while Time.timeScale is 0).</summary>
  public sealed class WaitForSeconds : YieldInstruction {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }

  /// <summary>Resumes at the end of the current frame, after LateUpdate.</summary>
  public sealed class WaitForEndOfFrame : YieldInstruction { }

  /// <summary>Resumes after the next FixedUpdate step.</summary>
  public sealed class WaitForFixedUpdate : YieldInstruction { }

  /// <summary>A wait whose end is decided by keepWaiting, checked once a frame.</summary>
  public abstract class CustomYieldInstruction : IEnumerator {
    public abstract bool keepWaiting { get; }
    public object Current { get { return null; } }
    public bool MoveNext() { return keepWaiting; }
    public void Reset() { }
  }

  /// <summary>A running coroutine; yielding it waits until it finishes.</summary>
  public sealed class Coroutine : YieldInstruction {
    internal MonoBehaviour owner;
    internal IEnumerator root;
    internal readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
    internal object waitingOn;
    internal int resumeFrame;
    internal float resumeTime;
    internal bool done;
    internal Coroutine() { }
  }

  /// <summary>An operation that finishes later (scene loads).</summary>
  public class AsyncOperation : YieldInstruction {
    internal bool done;
    internal float progressValue;
    private bool allow = true;

    public bool isDone { get { return done; } }
    public float progress { get { return progressValue; } }
    /// <summary>While false a scene load stops at progress 0.9.</summary>
    public bool allowSceneActivation { get { return allow; } set { allow = value; } }

    internal void Finish() {
      done = true;
      progressValue = 1f;
    }
  }
}
