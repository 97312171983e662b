// Stand-in for Unity's coroutine scheduler and Invoke timers (Unity engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  /// <summary>Keeps the running coroutines and resumes them at the right phase of the frame.</summary>
  internal static class CoreCoroutines {
    internal static readonly List<Coroutine> running = new List<Coroutine>();

    internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine) {
      Coroutine co = new Coroutine();
      co.owner = owner;
      co.root = routine;
      co.stack.Push(routine);
      running.Add(co);
      Advance(co);
      return co;
    }

    /// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
    private static void Advance(Coroutine co) {
      co.waitingOn = null;
      while (!co.done) {
        if (Object.IsNullLike(co.owner)) { Finish(co); return; }
        IEnumerator top = co.stack.Peek();
        bool more;
        CoreMessages.depth++;
        try {
          more = top.MoveNext();
        } catch (Exception ex) {
          Debug.LogException(ex);
          Finish(co);
          return;
        } finally {
          CoreMessages.depth--;
        }
        if (co.done) return;
        if (!more) {
          co.stack.Pop();
          if (co.stack.Count == 0) { Finish(co); return; }
          continue;
        }
        object cur = top.Current;
        IEnumerator nested = cur as IEnumerator;
        if (nested != null) { co.stack.Push(nested); continue; }
        Coroutine other = cur as Coroutine;
        if (other != null && other.done) continue;
        Wait(co, cur);
        return;
      }
    }

    private static void Wait(Coroutine co, object what) {
      co.waitingOn = what;
      co.resumeFrame = Time.frameCount + 1;
      WaitForSeconds ws = what as WaitForSeconds;
      if (ws != null) co.resumeTime = Time.time + ws.seconds;
      if (what is WaitForEndOfFrame)
        co.resumeFrame = (Engine.inFrame && !Engine.inEndOfFrame) ? Time.frameCount : Time.frameCount + 1;
    }

    private static void Finish(Coroutine co) {
      co.done = true;
      running.Remove(co);
    }

    /// <summary>Resumes what waits on null, WaitForSeconds, AsyncOperation or another coroutine (after Update).</summary>
    internal static void TickUpdate() {
      foreach (Coroutine co in running.ToArray()) {
        if (co.done) continue;
        if (Object.IsNullLike(co.owner)) { Finish(co); continue; }
        object w = co.waitingOn;
        if (w is WaitForEndOfFrame || w is WaitForFixedUpdate) continue;
        if (Time.frameCount < co.resumeFrame) continue;
        if (w is WaitForSeconds && Time.time < co.resumeTime - 1e-5f) continue;
        AsyncOperation op = w as AsyncOperation;
        if (op != null && !op.isDone) continue;
        Coroutine other = w as Coroutine;
        if (other != null && !other.done) continue;
        Advance(co);
      }
    }

    internal static void TickFixed() {
      foreach (Coroutine co in running.ToArray())
        if (!co.done && co.waitingOn is WaitForFixedUpdate) Advance(co);
    }

    internal static void TickEndOfFrame() {
      foreach (Coroutine co in running.ToArray())
        if (!co.done && co.waitingOn is WaitForEndOfFrame && Time.frameCount >= co.resumeFrame) Advance(co);
    }

    internal static void Stop(MonoBehaviour owner, IEnumerator routine) {
      if (routine == null) return;
      foreach (Coroutine co in running.ToArray())
        if (ReferenceEquals(co.owner, owner) && (ReferenceEquals(co.root, routine) || co.stack.Contains(routine))) Finish(co);
    }

    internal static void StopAll(MonoBehaviour owner) {
      foreach (Coroutine co in running.ToArray()) if (ReferenceEquals(co.owner, owner)) Finish(co);
    }

    internal static void Clear() {
      foreach (Coroutine co in running.ToArray()) co.done = true;
      running.Clear();
    }
  }

  /// <summary>Pending Invoke calls, on scaled time.</summary>
  internal static class CoreInvokes {
    private class Entry { public MonoBehaviour owner; public string method; public float due; public bool cancelled; }
    private static readonly List<Entry> pending = new List<Entry>();

    internal static void Add(MonoBehaviour owner, string method, float delay) {
      pending.Add(new Entry { owner = owner, method = method, due = Time.time + Math.Max(0f, delay) });
    }

    internal static void Tick() {
      foreach (Entry e in pending.ToArray()) {
        if (e.cancelled) continue;
        if (Object.IsNullLike(e.owner)) { e.cancelled = true; pending.Remove(e); continue; }
        if (Time.time < e.due - 1e-5f) continue;
        e.cancelled = true;
        pending.Remove(e);
        // CoreMessages.Invoke also calls a one-parameter method, passing null, whereas Unity's
        // Invoke only calls parameterless methods.
        CoreMessages.Invoke(e.owner, e.method, null);
      }
    }

    internal static void CancelAll(MonoBehaviour owner) {
      foreach (Entry e in pending.ToArray())
        if (ReferenceEquals(e.owner, owner)) { e.cancelled = true; pending.Remove(e); }
    }

    internal static void Clear() { pending.Clear(); }
  }
}
