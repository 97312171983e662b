// Stand-in for UnityEngine.Renderer, MeshRenderer, SpriteRenderer, LineRenderer and ParticleSystemRenderer (Unity engine):
// value holders; `material` hands out this renderer's own copy of the shared material, as Unity does.
using System;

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

    public Material[] sharedMaterials {
      get { return m_Material != null ? new Material[] { m_Material } : new Material[0]; }
      set { sharedMaterial = value != null && value.Length > 0 ? value[0] : null; }
    }

    public Vector4 lightmapScaleOffset { get { return m_LightmapScaleOffset; } set { m_LightmapScaleOffset = value; } }
    public Vector4 realtimeLightmapScaleOffset { get { return m_RealtimeLightmapScaleOffset; } set { m_RealtimeLightmapScaleOffset = value; } }

    /// <summary>Drawn: enabled and on an active object.</summary>
    public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }
  }

  public class MeshRenderer : Renderer {
  }

  public class ParticleSystemRenderer : Renderer {
  }

  public class SpriteRenderer : Renderer {
    [SerializeField] private Color m_Color = Color.white;
    [SerializeField] private Sprite m_Sprite;

    public Color color { get { return m_Color; } set { m_Color = value; } }
    public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
  }

  public class LineRenderer : Renderer {
    [SerializeField] private Vector3[] m_Positions = new Vector3[] { Vector3.zero, new Vector3(0f, 0f, 1f) };

    /// <summary>Number of points; growing adds zero points, shrinking drops the last ones.</summary>
    public int positionCount {
      get { return m_Positions.Length; }
      set {
        Vector3[] p = new Vector3[Math.Max(0, value)];
        Array.Copy(m_Positions, p, Math.Min(p.Length, m_Positions.Length));
        m_Positions = p;
      }
    }

    public void SetPosition(int index, Vector3 position) {
      if (index < 0 || index >= m_Positions.Length) {
        Debug.LogError("LineRenderer.SetPosition index out of bounds!");
        return;
      }
      m_Positions[index] = position;
    }

    public Vector3 GetPosition(int index) { return m_Positions[index]; }

    public void SetPositions(Vector3[] positions) {
      for (int i = 0; i < positions.Length && i < m_Positions.Length; i++) m_Positions[i] = positions[i];
    }
  }
}
