// Stand-in helper (no Unity counterpart): runs callbacks of the service stand-ins (Social, Purchasing) on the next
// frame, through Engine.Updated, as asynchronous services answer; Engine.Resetting drops the pending ones.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  internal static class NextFrame {
    static List<Action> pending = new List<Action>();

    static NextFrame() {
      Engine.Updated += Run;
      Engine.Resetting += () => pending = new List<Action>();
    }

    /// <summary>Queues the action for the next Engine.Updated.</summary>
    public static void Post(Action action) {
      if (action != null) pending.Add(action);
    }

    static void Run() {
      if (pending.Count == 0) return;
      List<Action> now = pending;
      pending = new List<Action>();
      foreach (Action a in now) {
        try {
          a();
        } catch (Exception e) {
          Debug.LogException(e);
        }
      }
    }
  }
}
