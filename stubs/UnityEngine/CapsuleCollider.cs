// Stand-in for UnityEngine.CapsuleCollider (Unity engine): `radius`, `height`, `center` and `direction`
// (0 = X, 1 = Y, 2 = Z); a segment along that axis with the radius around it.
using System;

namespace UnityEngine {
  public class CapsuleCollider : Collider {
    [SerializeField] private float m_Radius = 0.5f;
    [SerializeField] private float m_Height = 2f;
    [SerializeField] private Vector3 m_Center;
    [SerializeField] private int m_Direction = 1;

    public float radius { get { return m_Radius; } set { m_Radius = value; } }
    public float height { get { return m_Height; } set { m_Height = value; } }
    public Vector3 center { get { return m_Center; } set { m_Center = value; } }
    public int direction { get { return m_Direction; } set { m_Direction = value; } }

    internal override void GetWorldShape(out Vector3 p0, out Vector3 p1, out float r) {
      Vector3 s = AbsScale;
      int axis = m_Direction < 0 || m_Direction > 2 ? 1 : m_Direction;
      float axisScale = s[axis];
      float radiusScale = axis == 0 ? Math.Max(s.y, s.z) : axis == 1 ? Math.Max(s.x, s.z) : Math.Max(s.x, s.y);
      r = Math.Abs(m_Radius) * radiusScale;
      float half = Math.Max(0f, Math.Abs(m_Height) * axisScale * 0.5f - r);
      Vector3 localAxis = Vector3.zero;
      localAxis[axis] = 1f;
      Vector3 c = WorldPoint(m_Center);
      Vector3 worldAxis = transform.rotation * localAxis;
      p0 = c - worldAxis * half;
      p1 = c + worldAxis * half;
    }
  }
}
