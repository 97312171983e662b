// Stand-in for UnityEngine.Renderer, MeshRenderer, SpriteRenderer, LineRenderer and ParticleSystemRenderer (Unity engine):
// value holders; `material` hands out this renderer's own copy of the shared material, as Unity does.

namespace UnityEngine {
  public class Renderer : Component {
    [SerializeField] private bool m_Enabled = true;
    [SerializeField] private Material m_Material;
    [SerializeField] private Vector4 m_LightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);
    [SerializeField] private Vector4 m_RealtimeLightmapScaleOffset = new Vector4(1f, 1f, 0f, 0f);
    private Material instance;

    public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

    /// <summary>The material as assigned (shared with every renderer that uses it).</summary>
    public Material sharedMaterial {
      get { return m_Material; }
      set { m_Material = value; }
    }

    /// <summary>This renderer's own material: the first read copies the shared material and uses the copy from
    /// then on; later reads return the same copy while it is still the renderer's material.</summary>
    public Material material {
      get {
        if (m_Material == null) return null;
        if (instance == null || !ReferenceEquals(instance, m_Material)) {
          Material copy = new Material(m_Material);
          copy.name = m_Material.name + " (Instance)";
          instance = copy;
          m_Material = copy;
        }
        return instance;
      }
      set {
        m_Material = value;
        instance = value;
      }
    }

    public Vector4 lightmapScaleOffset { get { return m_LightmapScaleOffset; } set { m_LightmapScaleOffset = value; } }
    public Vector4 realtimeLightmapScaleOffset { get { return m_RealtimeLightmapScaleOffset; } set { m_RealtimeLightmapScaleOffset = value; } }
  }

  public class MeshRenderer : Renderer {
  }

  public class ParticleSystemRenderer : Renderer {
  }

  public class SpriteRenderer : Renderer {
    [SerializeField] private Color m_Color = Color.white;

    public Color color { get { return m_Color; } set { m_Color = value; } }
  }

  public class LineRenderer : Renderer {
    [SerializeField] private Vector3[] m_Positions = new Vector3[] { Vector3.zero, new Vector3(0f, 0f, 1f) };

    public void SetPosition(int index, Vector3 position) {
      if (index < 0 || index >= m_Positions.Length) {
        Debug.LogError("LineRenderer.SetPosition index out of bounds!");
        return;
      }
      m_Positions[index] = position;
    }
  }
}
