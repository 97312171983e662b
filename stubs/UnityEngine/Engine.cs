// Stand-in for Unity's player loop (stand-in-only API): the simulated clock and the frame that the host drives.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  /// <summary>Runs frames: Start, FixedUpdate steps with physics, Update, coroutines, LateUpdate, deferred Destroy, end of frame.</summary>
  public static class Engine {
    /// <summary>
    /// Each frame advances exactly this much unscaled time, whereas Unity's frame time is the real
    /// time that passed; so Run(1) runs 50 frames.
    /// </summary>
    public const float FrameSeconds = 0.02f;

    /// <summary>Raised after Update and the coroutines of each frame (tweens, ads and other stand-ins tick here).</summary>
    public static event Action Updated;
    /// <summary>Raised by Reset(); stand-ins clear their static state.</summary>
    public static event Action Resetting;

    internal static bool inFrame;
    internal static bool inEndOfFrame;
    private static double fixedAccumulator;
    private static double scaledClock;
    private static double unscaledClock;
    private static double fixedClock;
    private static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();

    internal static void QueueDestroy(Object obj, float due) {
      pendingDestroy.Add(new KeyValuePair<Object, float>(obj, due));
    }

    /// <summary>Runs one frame of FrameSeconds of unscaled time.</summary>
    public static void Frame() {
      inFrame = true;
      try {
        Time.unscaledDeltaTime = FrameSeconds;
        Time.deltaTime = FrameSeconds * Time.timeScale;
        scaledClock += (double)FrameSeconds * Time.timeScale;
        unscaledClock += FrameSeconds;
        Time.time = (float)scaledClock;
        Time.unscaledTime = (float)unscaledClock;
        // Unlike Unity, where this reads real wall-clock time, here it equals the simulated
        // unscaled clock.
        Time.realtimeSinceStartup = (float)unscaledClock;
        Time.frameCount++;

        SceneManagement.SceneManager.ProcessPending();
        RunStarts();

        fixedAccumulator += (double)FrameSeconds * Time.timeScale;
        // Unity limits a frame's fixed steps through Time.maximumDeltaTime, but this loop has no
        // such limit and runs every accumulated step; with timeScale 3 each frame adds 0.06 and
        // runs three FixedUpdate steps of 0.02.
        while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-6) {
          fixedAccumulator -= Time.fixedDeltaTime;
          Broadcast("FixedUpdate");
          Physics.Step();
          CoreCoroutines.TickFixed();
          fixedClock += Time.fixedDeltaTime;
          Time.fixedTime = (float)fixedClock;
        }

        Broadcast("Update");
        CoreCoroutines.TickUpdate();
        CoreInvokes.Tick();
        if (Updated != null) Updated();

        Broadcast("LateUpdate");
        // As in Unity, objects passed to Destroy are gone before the end-of-frame coroutines run.
        ProcessDestroys();
        inEndOfFrame = true;
        CoreCoroutines.TickEndOfFrame();
        ProcessDestroys();
        SceneManagement.SceneManager.ProcessPending();
      } finally {
        inEndOfFrame = false;
        inFrame = false;
      }
    }

    /// <summary>Runs frames until the given seconds of unscaled time have passed.</summary>
    public static void Run(float seconds) {
      int frames = (int)Math.Ceiling(seconds / FrameSeconds - 1e-4);
      for (int i = 0; i < frames; i++) Frame();
    }

    /// <summary>Destroys every live object, resets the clock and raises Resetting. Loaded assets and registered prefabs stay.</summary>
    public static void Reset() {
      CoreCoroutines.Clear();
      CoreInvokes.Clear();
      pendingDestroy.Clear();
      foreach (Object o in Object.all.ToArray()) {
        GameObject go = o as GameObject;
        if (!ReferenceEquals(go, null) && !go.destroyed && !go.isAsset && ReferenceEquals(go.transform.parent, null)) Object.DestroyNow(go);
      }
      foreach (Object o in Object.all.ToArray())
        if (!o.destroyed && !o.isAsset && !(o is Component) && !(o is GameObject)) o.Unregister();
      CoreCoroutines.Clear();
      CoreInvokes.Clear();
      Time.ResetClock();
      fixedAccumulator = 0; scaledClock = 0; unscaledClock = 0; fixedClock = 0;
      inFrame = false;
      inEndOfFrame = false;
      SceneManagement.SceneManager.ResetState();
      PlayerPrefs.Unload();
      Input.Clear();
      if (Resetting != null) Resetting();
    }

    private static bool Runnable(Component c) {
      return !c.destroyed && !(c is Transform) && c.enabledCalled && !ReferenceEquals(c.gameObject, null) && c.gameObject.activeInHierarchy;
    }

    private static void RunStarts() {
      for (int pass = 0; pass < 20; pass++) {
        bool any = false;
        foreach (Object o in Object.all.ToArray()) {
          Component c = o as Component;
          if (ReferenceEquals(c, null) || c.started || !Runnable(c)) continue;
          c.started = true;
          any = true;
          CoreMessages.Call(c, "Start");
        }
        if (!any) break;
      }
    }

    private static void Broadcast(string message) {
      foreach (Object o in Object.all.ToArray()) {
        Component c = o as Component;
        if (ReferenceEquals(c, null) || !c.started || !Runnable(c)) continue;
        CoreMessages.Call(c, message);
      }
    }

    private static void ProcessDestroys() {
      for (int pass = 0; pass < 10 && pendingDestroy.Count > 0; pass++) {
        List<KeyValuePair<Object, float>> due = new List<KeyValuePair<Object, float>>();
        foreach (KeyValuePair<Object, float> p in pendingDestroy.ToArray())
          if (p.Value <= Time.time) { due.Add(p); pendingDestroy.Remove(p); }
        if (due.Count == 0) break;
        foreach (KeyValuePair<Object, float> p in due) Object.DestroyNow(p.Key);
      }
    }
  }

  /// <summary>The simulated clock; Engine.Frame advances it.</summary>
  public static class Time {
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static float unscaledTime { get; internal set; }
    public static float unscaledDeltaTime { get; internal set; }
    public static float realtimeSinceStartup { get; internal set; }
    public static float fixedTime { get; internal set; }
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static float timeScale { get; set; } = 1f;
    public static int frameCount { get; internal set; }

    internal static void ResetClock() {
      time = 0f; deltaTime = 0f; unscaledTime = 0f; unscaledDeltaTime = 0f; realtimeSinceStartup = 0f;
      fixedTime = 0f; fixedDeltaTime = 0.02f; timeScale = 1f; frameCount = 0;
    }
  }
}
