// Stand-in for UnityEngine.BoxCollider (Unity engine): `size` and `center`; treated as a sphere of half its largest scaled side.
using System;

namespace UnityEngine {
  public class BoxCollider : Collider {
    [SerializeField] private Vector3 m_Size = Vector3.one;
    [SerializeField] private Vector3 m_Center;

    internal override void GetWorldShape(out Vector3 p0, out Vector3 p1, out float r) {
      Vector3 s = Vector3.Scale(AbsScale, new Vector3(Math.Abs(m_Size.x), Math.Abs(m_Size.y), Math.Abs(m_Size.z)));
      p0 = WorldPoint(m_Center);
      p1 = p0;
      r = 0.5f * Math.Max(s.x, Math.Max(s.y, s.z));
    }
  }
}
