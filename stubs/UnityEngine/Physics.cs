// Stand-in for UnityEngine.Physics and QueryTriggerInteraction (Unity engine): OverlapSphere over the colliders'
// plain shapes, and the trigger step (OnTriggerEnter/OnTriggerExit) that the engine loop runs after each FixedUpdate.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {
  public enum QueryTriggerInteraction {
    UseGlobal = 0,
    Ignore = 1,
    Collide = 2
  }

  public static class Physics {
    public const int AllLayers = -1;

    /// <summary>Whether queries with QueryTriggerInteraction.UseGlobal return triggers (Unity's default: yes).</summary>
    public static bool queriesHitTriggers = true;

    static List<Pair> overlapping = new List<Pair>();

    static Physics() {
      Engine.Resetting += () => {
        overlapping = new List<Pair>();
        queriesHitTriggers = true;
      };
    }

    public static Collider[] OverlapSphere(Vector3 position, float radius) {
      return OverlapSphere(position, radius, AllLayers, QueryTriggerInteraction.UseGlobal);
    }

    /// <summary>Enabled colliders on active objects, in the layer mask, whose shape touches the sphere.</summary>
    public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction) {
      bool triggers = queryTriggerInteraction == QueryTriggerInteraction.Collide ||
                      (queryTriggerInteraction == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
      List<Collider> result = new List<Collider>();
      foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
        if (!c.IsLive) continue;
        if (c.isTrigger && !triggers) continue;
        if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
        if (c.SurfaceDistance(position, position, radius) <= 0f) result.Add(c);
      }
      return result.ToArray();
    }

    /// <summary>
    /// One trigger step, called by Engine after each round of FixedUpdate: every pair of live colliders, at least one
    /// a trigger, on objects that are not the same or parent and child, whose shapes overlap. New pairs get
    /// OnTriggerEnter, pairs no longer overlapping get OnTriggerExit; both objects are told, every MonoBehaviour on them
    /// (disabled ones too), each with the other collider. A pair whose collider was destroyed, deactivated or disabled
    /// is dropped without an exit message, as in Unity.
    /// </summary>
    internal static void Step() {
      List<Collider> live = new List<Collider>();
      foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
        if (c.IsLive) live.Add(c);
      }
      List<Pair> current = new List<Pair>();
      HashSet<Pair> currentSet = new HashSet<Pair>(PairComparer.Instance);
      for (int i = 0; i < live.Count; i++) {
        Collider a = live[i];
        Vector3 a0, a1;
        float ar;
        a.GetWorldShape(out a0, out a1, out ar);
        for (int j = i + 1; j < live.Count; j++) {
          Collider b = live[j];
          if (!a.isTrigger && !b.isTrigger) continue;
          if (a.transform.IsChildOf(b.transform) || b.transform.IsChildOf(a.transform)) continue;
          if (b.SurfaceDistance(a0, a1, ar) > 0f) continue;
          Pair p = Pair.Of(a, b);
          if (currentSet.Add(p)) current.Add(p);
        }
      }

      List<Pair> previous = overlapping;
      HashSet<Pair> previousSet = new HashSet<Pair>(previous, PairComparer.Instance);
      overlapping = current;

      foreach (Pair p in previous) {
        if (currentSet.Contains(p)) continue;
        if (!p.a.IsLive || !p.b.IsLive) continue;
        Dispatch(p, "OnTriggerExit");
      }
      foreach (Pair p in current) {
        if (previousSet.Contains(p)) continue;
        if (!p.a.IsLive || !p.b.IsLive) continue;
        Dispatch(p, "OnTriggerEnter");
      }
    }

    static void Dispatch(Pair p, string message) {
      Send(p.a.gameObject, message, p.b);
      if (p.b != null && p.b.gameObject != null) Send(p.b.gameObject, message, p.a);
    }

    /// <summary>Calls the message on every MonoBehaviour of the object, enabled or not, with the other collider.</summary>
    static void Send(GameObject go, string message, Collider other) {
      if (go == null) return;
      foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) {
        if (mb != null) CoreMessages.Send(mb, message, other);
      }
    }

    struct Pair {
      public Collider a;
      public Collider b;

      public static Pair Of(Collider x, Collider y) {
        Pair p;
        if (x.GetInstanceID() <= y.GetInstanceID()) { p.a = x; p.b = y; } else { p.a = y; p.b = x; }
        return p;
      }
    }

    sealed class PairComparer : IEqualityComparer<Pair> {
      public static readonly PairComparer Instance = new PairComparer();
      public bool Equals(Pair x, Pair y) { return ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b); }
      public int GetHashCode(Pair p) { return RuntimeHelpers.GetHashCode(p.a) * 31 + RuntimeHelpers.GetHashCode(p.b); }
    }
  }
}
