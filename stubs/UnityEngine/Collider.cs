// Stand-in for UnityEngine.Collider (Unity engine): a collider as plain geometry — a segment with a radius
// (a sphere when the segment has no length) around its object; used by Physics.OverlapSphere and the trigger step.
using System;

namespace UnityEngine {
  public class Collider : Component {
    [SerializeField] private bool m_Enabled = true;
    [SerializeField] private bool m_IsTrigger;

    /// <summary>A disabled collider is skipped by queries and triggers (it has its own flag: Collider is not a Behaviour).</summary>
    public bool enabled {
      get { return m_Enabled; }
      set { m_Enabled = value; }
    }

    public bool isTrigger {
      get { return m_IsTrigger; }
      set { m_IsTrigger = value; }
    }

    /// <summary>Enabled, not destroyed, on an active object.</summary>
    internal bool IsLive {
      get { return this != null && m_Enabled && gameObject != null && gameObject.activeInHierarchy; }
    }

    /// <summary>World shape: every point within <paramref name="radius"/> of the segment p0-p1.</summary>
    internal virtual void GetWorldShape(out Vector3 p0, out Vector3 p1, out float radius) {
      p0 = transform.position;
      p1 = p0;
      radius = 0f;
    }

    /// <summary>World position of a local offset from the object (rotation and lossy scale applied).</summary>
    internal Vector3 WorldPoint(Vector3 localOffset) {
      Transform t = transform;
      return t.position + t.rotation * Vector3.Scale(localOffset, t.lossyScale);
    }

    internal Vector3 AbsScale {
      get {
        Vector3 s = transform.lossyScale;
        return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
      }
    }

    /// <summary>Shortest distance between the surfaces (negative when they overlap).</summary>
    internal float SurfaceDistance(Vector3 q0, Vector3 q1, float qRadius) {
      Vector3 p0, p1;
      float r;
      GetWorldShape(out p0, out p1, out r);
      return Geometry.SegmentSegmentDistance(p0, p1, q0, q1) - r - qRadius;
    }
  }

  /// <summary>Closest-point helpers for segments (shared by physics and navigation).</summary>
  internal static class Geometry {
    public static float SegmentSegmentDistance(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2) {
      Vector3 d1 = q1 - p1;
      Vector3 d2 = q2 - p2;
      Vector3 r = p1 - p2;
      float a = Vector3.Dot(d1, d1);
      float e = Vector3.Dot(d2, d2);
      float f = Vector3.Dot(d2, r);
      float s, t;
      const float eps = 1e-8f;
      if (a <= eps && e <= eps) return (p1 - p2).magnitude;
      if (a <= eps) {
        s = 0f;
        t = Mathf.Clamp01(f / e);
      } else {
        float c = Vector3.Dot(d1, r);
        if (e <= eps) {
          t = 0f;
          s = Mathf.Clamp01(-c / a);
        } else {
          float b = Vector3.Dot(d1, d2);
          float denom = a * e - b * b;
          s = denom != 0f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
          t = (b * s + f) / e;
          if (t < 0f) {
            t = 0f;
            s = Mathf.Clamp01(-c / a);
          } else if (t > 1f) {
            t = 1f;
            s = Mathf.Clamp01((b - c) / a);
          }
        }
      }
      return ((p1 + d1 * s) - (p2 + d2 * t)).magnitude;
    }
  }
}
