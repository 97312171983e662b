// Stand-in for UnityEngine.Mesh, MeshFilter and CombineInstance (Unity engine): vertex/triangle holders;
// CombineMeshes concatenates meshes, baking each instance's matrix into its vertices when useMatrices is set.
using System.Collections.Generic;

namespace UnityEngine {
  public class Mesh : Object {
    Vector3[] m_Vertices = new Vector3[0];
    List<int[]> submeshes = new List<int[]> { new int[0] };

    public Mesh() {
      name = "";
    }

    public Vector3[] vertices {
      get { return (Vector3[])m_Vertices.Clone(); }
      set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
    }

    public int vertexCount { get { return m_Vertices.Length; } }

    /// <summary>All triangles of every submesh, in order.</summary>
    public int[] triangles {
      get {
        List<int> all = new List<int>();
        foreach (int[] s in submeshes) all.AddRange(s);
        return all.ToArray();
      }
      set {
        submeshes = new List<int[]> { value != null ? (int[])value.Clone() : new int[0] };
      }
    }

    public void CombineMeshes(CombineInstance[] combine) { CombineMeshes(combine, true, true, false); }

    /// <summary>
    /// Replaces this mesh with the combined instances: vertices are appended (transformed by each instance's matrix
    /// when <paramref name="useMatrices"/>), triangle indices shifted to match. With <paramref name="mergeSubMeshes"/>
    /// everything is one submesh, otherwise each instance becomes its own submesh. Instances without a mesh are skipped.
    /// </summary>
    public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices, bool hasLightmapData) {
      List<Vector3> verts = new List<Vector3>();
      List<int> merged = new List<int>();
      List<int[]> separate = new List<int[]>();
      foreach (CombineInstance ci in combine) {
        if (ci.mesh == null) continue;
        int offset = verts.Count;
        foreach (Vector3 v in ci.mesh.m_Vertices) verts.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
        int[] source = ci.subMeshIndex >= 0 && ci.subMeshIndex < ci.mesh.submeshes.Count
          ? ci.mesh.submeshes[ci.subMeshIndex] : new int[0];
        int[] tris = new int[source.Length];
        for (int i = 0; i < source.Length; i++) tris[i] = source[i] + offset;
        if (mergeSubMeshes) merged.AddRange(tris);
        else separate.Add(tris);
      }
      m_Vertices = verts.ToArray();
      if (mergeSubMeshes) {
        submeshes = new List<int[]> { merged.ToArray() };
      } else {
        submeshes = separate.Count > 0 ? separate : new List<int[]> { new int[0] };
      }
    }

    internal Mesh Copy() {
      Mesh m = new Mesh();
      m.name = name;
      m.m_Vertices = (Vector3[])m_Vertices.Clone();
      m.submeshes = new List<int[]>();
      foreach (int[] s in submeshes) m.submeshes.Add((int[])s.Clone());
      return m;
    }
  }

  /// <summary>One mesh to combine and the matrix that places it.</summary>
  public struct CombineInstance {
    public Mesh mesh;
    public int subMeshIndex;
    public Matrix4x4 transform;
    public Vector4 lightmapScaleOffset;
    public Vector4 realtimeLightmapScaleOffset;
  }

  public class MeshFilter : Component {
    [SerializeField] private Mesh m_Mesh;
    private Mesh instance;

    public Mesh sharedMesh {
      get { return m_Mesh; }
      set { m_Mesh = value; }
    }

    /// <summary>This filter's own mesh: the first read copies the shared mesh (as Unity does); setting assigns it.</summary>
    public Mesh mesh {
      get {
        if (m_Mesh == null) return null;
        if (instance == null || !ReferenceEquals(instance, m_Mesh)) {
          instance = m_Mesh.Copy();
          instance.name = m_Mesh.name + " Instance";
          m_Mesh = instance;
        }
        return instance;
      }
      set {
        m_Mesh = value;
        instance = value;
      }
    }
  }
}
