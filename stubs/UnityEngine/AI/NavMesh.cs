// Stand-in for UnityEngine.AI.NavMesh, NavMeshPath, NavMeshPathStatus, NavMeshHit and OffMeshLinkData (Unity engine):
// navigation as plain geometry — the whole ground is walkable, and carving NavMeshObstacles cut circles out of it
// (in the XZ plane). A path is the straight line, or a detour around the obstacles in the way, or a partial path.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI {
  public enum NavMeshPathStatus {
    PathComplete = 0,
    PathPartial = 1,
    PathInvalid = 2
  }

  /// <summary>A computed path: its corners (from the start to the end) and whether it reaches the target.</summary>
  public sealed class NavMeshPath {
    Vector3[] m_Corners = new Vector3[0];
    NavMeshPathStatus m_Status = NavMeshPathStatus.PathInvalid;

    public NavMeshPath() {
    }

    /// <summary>A copy of the corners.</summary>
    public Vector3[] corners { get { return (Vector3[])m_Corners.Clone(); } }
    public NavMeshPathStatus status { get { return m_Status; } }

    internal void Set(Vector3[] corners, NavMeshPathStatus status) {
      m_Corners = corners;
      m_Status = status;
    }
  }

  public struct NavMeshHit {
    public Vector3 position;
    public Vector3 normal;
    public float distance;
    public int mask;
    public bool hit;
  }

  /// <summary>An off-mesh link being crossed; there are no links here, so it is never valid.</summary>
  public struct OffMeshLinkData {
    public Vector3 endPos;
  }

  public static class NavMesh {
    public const int AllAreas = -1;

    /// <summary>Kept clear between walkers and obstacles (the default agent radius).</summary>
    internal const float Clearance = 0.5f;
    const int MaxDetourDepth = 4;

    /// <summary>How far ahead agents predict collisions (a value holder: there is no avoidance here).</summary>
    public static float avoidancePredictionTime = 2f;

    static NavMesh() {
      Engine.Resetting += () => {
        avoidancePredictionTime = 2f;
        lastSignature = new List<float>();
        signatureFrame = -1;
      };
    }

    /// <summary>
    /// Path from source to target over the open ground: straight when nothing carves the line; otherwise around the
    /// carving obstacles (PathComplete). When the target lies inside an obstacle, or no detour is found, a partial path
    /// ends short of it (PathPartial). Returns whether any path was found.
    /// </summary>
    public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path) {
      List<Circle> obstacles = Obstacles();
      // An obstacle around the start does not trap the walker standing in it.
      obstacles.RemoveAll(c => c.Contains(sourcePosition));
      Vector3 goal = targetPosition;
      bool complete = true;
      foreach (Circle c in obstacles) {
        if (c.Contains(goal)) {
          goal = c.PushOut(goal, sourcePosition);
          complete = false;
        }
      }
      List<Vector3> route = Route(sourcePosition, goal, obstacles, MaxDetourDepth);
      if (route == null) {
        complete = false;
        route = new List<Vector3> { StopShort(sourcePosition, goal, obstacles) };
      }
      List<Vector3> corners = new List<Vector3> { sourcePosition };
      corners.AddRange(route);
      Simplify(corners, obstacles);
      path.Set(corners.ToArray(), complete ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathPartial);
      return true;
    }

    /// <summary>The nearest walkable point within maxDistance: the point itself, or pushed out of a carving obstacle.</summary>
    public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask) {
      Vector3 p = sourcePosition;
      foreach (Circle c in Obstacles()) {
        if (c.Contains(p)) p = c.PushOut(p, p);
      }
      float distance = (p - sourcePosition).magnitude;
      hit = new NavMeshHit();
      if (distance > maxDistance) {
        hit.position = Vector3.positiveInfinity;
        hit.distance = float.PositiveInfinity;
        return false;
      }
      hit.position = p;
      hit.normal = Vector3.up;
      hit.distance = distance;
      hit.mask = 1;
      hit.hit = true;
      return true;
    }

    // ---- obstacles and their version (agents re-plan when the carved areas change) ----

    static List<float> lastSignature = new List<float>();
    static int signatureFrame = -1;
    static int version;

    /// <summary>Changes whenever the carving obstacles differ from the last frame's.</summary>
    internal static int Version {
      get {
        if (signatureFrame != Time.frameCount) {
          signatureFrame = Time.frameCount;
          List<float> signature = new List<float>();
          foreach (Circle c in Obstacles()) {
            signature.Add(c.center.x);
            signature.Add(c.center.z);
            signature.Add(c.radius);
          }
          bool same = signature.Count == lastSignature.Count;
          for (int i = 0; same && i < signature.Count; i++) same = signature[i] == lastSignature[i];
          if (!same) {
            version++;
            lastSignature = signature;
          }
        }
        return version;
      }
    }

    static List<Circle> Obstacles() {
      List<Circle> list = new List<Circle>();
      foreach (NavMeshObstacle o in Object.FindObjectsOfType<NavMeshObstacle>()) {
        if (o.isActiveAndEnabled && o.carving) list.Add(o.Footprint(Clearance));
      }
      return list;
    }

    // ---- routing ----

    /// <summary>Points after <paramref name="a"/> up to <paramref name="b"/> that avoid every obstacle, or null.</summary>
    static List<Vector3> Route(Vector3 a, Vector3 b, List<Circle> obstacles, int depth) {
      int blocking = FirstBlocking(a, b, obstacles);
      if (blocking < 0) return new List<Vector3> { b };
      if (depth <= 0) return null;
      Circle c = obstacles[blocking];
      Vector3 dir = new Vector3(b.x - a.x, 0f, b.z - a.z).normalized;
      Vector3 side = new Vector3(-dir.z, 0f, dir.x);
      List<Vector3> best = null;
      float bestLength = float.PositiveInfinity;
      foreach (float sign in new float[] { 1f, -1f }) {
        Vector3 w = c.center + side * (sign * c.radius * 1.5f);
        float t = Vector3.Dot(new Vector3(w.x - a.x, 0f, w.z - a.z), dir);
        float total = new Vector3(b.x - a.x, 0f, b.z - a.z).magnitude;
        w.y = total > 0f ? Mathf.Lerp(a.y, b.y, t / total) : a.y;
        if (obstacles.Exists(o => o.Contains(w))) continue;
        List<Vector3> first = Route(a, w, obstacles, depth - 1);
        if (first == null) continue;
        List<Vector3> second = Route(w, b, obstacles, depth - 1);
        if (second == null) continue;
        first.AddRange(second);
        float length = Length(a, first);
        if (length < bestLength) {
          bestLength = length;
          best = first;
        }
      }
      return best;
    }

    /// <summary>Index of the obstacle whose circle the segment enters first, or -1.</summary>
    static int FirstBlocking(Vector3 a, Vector3 b, List<Circle> obstacles) {
      int index = -1;
      float bestT = float.PositiveInfinity;
      for (int i = 0; i < obstacles.Count; i++) {
        float t = obstacles[i].EntryT(a, b);
        if (t < bestT) {
          bestT = t;
          index = i;
        }
      }
      return index;
    }

    /// <summary>The last point of the straight line before the first obstacle in the way.</summary>
    static Vector3 StopShort(Vector3 a, Vector3 b, List<Circle> obstacles) {
      int i = FirstBlocking(a, b, obstacles);
      if (i < 0) return b;
      float t = obstacles[i].EntryT(a, b);
      float length = (b - a).magnitude;
      float back = length > 0f ? 0.05f / length : 0f;
      return Vector3.Lerp(a, b, Math.Max(0f, t - back));
    }

    /// <summary>Drops corners that can be skipped without entering an obstacle.</summary>
    static void Simplify(List<Vector3> corners, List<Circle> obstacles) {
      int i = 1;
      while (i < corners.Count - 1) {
        if (FirstBlocking(corners[i - 1], corners[i + 1], obstacles) < 0 || (corners[i] - corners[i - 1]).sqrMagnitude < 1e-8f) {
          corners.RemoveAt(i);
        } else {
          i++;
        }
      }
    }

    static float Length(Vector3 start, List<Vector3> points) {
      float length = 0f;
      Vector3 previous = start;
      foreach (Vector3 p in points) {
        length += (p - previous).magnitude;
        previous = p;
      }
      return length;
    }

    /// <summary>A carved circle on the ground (XZ plane).</summary>
    internal struct Circle {
      public Vector3 center;
      public float radius;

      public bool Contains(Vector3 p) {
        float dx = p.x - center.x, dz = p.z - center.z;
        return dx * dx + dz * dz < radius * radius - 1e-4f;
      }

      /// <summary>The point moved to the circle's edge, away from the centre (or towards <paramref name="from"/>).</summary>
      public Vector3 PushOut(Vector3 p, Vector3 from) {
        Vector3 d = new Vector3(p.x - center.x, 0f, p.z - center.z);
        if (d.sqrMagnitude < 1e-8f) d = new Vector3(from.x - center.x, 0f, from.z - center.z);
        if (d.sqrMagnitude < 1e-8f) d = Vector3.right;
        Vector3 edge = center + d.normalized * (radius + 0.01f);
        edge.y = p.y;
        return edge;
      }

      /// <summary>Where (0..1) the segment first comes inside the circle, or +Infinity when it stays out.</summary>
      public float EntryT(Vector3 a, Vector3 b) {
        float dx = b.x - a.x, dz = b.z - a.z;
        float fx = a.x - center.x, fz = a.z - center.z;
        float r = radius - 1e-3f;
        float qa = dx * dx + dz * dz;
        float qc = fx * fx + fz * fz - r * r;
        if (qa < 1e-10f) return qc < 0f ? 0f : float.PositiveInfinity;
        float qb = 2f * (fx * dx + fz * dz);
        float disc = qb * qb - 4f * qa * qc;
        if (disc <= 0f) return float.PositiveInfinity;
        float sq = (float)Math.Sqrt(disc);
        float t0 = (-qb - sq) / (2f * qa);
        float t1 = (-qb + sq) / (2f * qa);
        if (t1 < 0f || t0 > 1f) return float.PositiveInfinity;
        return Math.Max(0f, t0);
      }
    }
  }
}
