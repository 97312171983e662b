// Stand-in for UnityEngine.AI.NavMeshObstacle (Unity engine): while enabled, active and carving, it cuts a circle
// (its capsule radius, or the half diagonal of its box, in the XZ plane) out of the walkable ground.
using System;

namespace UnityEngine.AI {
  public enum NavMeshObstacleShape {
    Capsule = 0,
    Box = 1
  }

  public class NavMeshObstacle : Behaviour {
    [SerializeField] private bool m_Carve;
    [SerializeField] private NavMeshObstacleShape m_Shape = NavMeshObstacleShape.Box;
    [SerializeField] private Vector3 m_Center;
    [SerializeField] private Vector3 m_Extents = new Vector3(0.5f, 0.5f, 0.5f);

    public bool carving { get { return m_Carve; } set { m_Carve = value; } }

    /// <summary>The carved circle in world space, widened by the walkers' clearance.</summary>
    internal NavMesh.Circle Footprint(float clearance) {
      Transform t = transform;
      Vector3 s = t.lossyScale;
      float sx = Math.Abs(s.x), sz = Math.Abs(s.z);
      float r;
      if (m_Shape == NavMeshObstacleShape.Capsule) {
        r = m_Extents.x * Math.Max(sx, sz);
      } else {
        float hx = m_Extents.x * sx, hz = m_Extents.z * sz;
        r = (float)Math.Sqrt(hx * hx + hz * hz);
      }
      NavMesh.Circle c;
      c.center = t.position + t.rotation * Vector3.Scale(m_Center, s);
      c.radius = r + clearance;
      return c;
    }
  }
}
