// Stand-in for UnityEngine.SphereCollider (Unity engine): a sphere of `radius` around `center`, scaled by the largest lossy scale axis.
using System;

namespace UnityEngine {
  public class SphereCollider : Collider {
    [SerializeField] private float m_Radius = 0.5f;
    [SerializeField] private Vector3 m_Center;

    public float radius { get { return m_Radius; } set { m_Radius = value; } }

    internal override void GetWorldShape(out Vector3 p0, out Vector3 p1, out float r) {
      Vector3 s = AbsScale;
      p0 = WorldPoint(m_Center);
      p1 = p0;
      r = Math.Abs(m_Radius) * Math.Max(s.x, Math.Max(s.y, s.z));
    }
  }
}
