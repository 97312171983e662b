// Stand-in for UnityEngine.Transform (Unity engine): the parent/child tree with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
  /// <summary>Position, rotation and scale of a GameObject, and its place in the hierarchy.</summary>
  public class Transform : Component, IEnumerable {
    private Transform parentTransform;
    private readonly List<Transform> children = new List<Transform>();
    private Vector3 localPos = new Vector3(0f, 0f, 0f);
    private Quaternion localRot = Quaternion.identity;
    private Vector3 localScl = new Vector3(1f, 1f, 1f);

    internal Transform() { }

    internal Transform[] ChildrenSnapshot() { return children.ToArray(); }
    internal void RemoveChild(Transform t) { children.Remove(t); if (ReferenceEquals(t.parentTransform, this)) t.parentTransform = null; }

    private static Vector3 Div(Vector3 a, Vector3 b) {
      return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
    }

    // ---- hierarchy ----

    /// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
    public Transform parent {
      get { return parentTransform; }
      set { SetParent(value, true); }
    }

    public void SetParent(Transform p) { SetParent(p, true); }

    public void SetParent(Transform p, bool worldPositionStays) {
      if (ReferenceEquals(p, parentTransform)) return;
      if (!ReferenceEquals(p, null) && p.IsChildOf(this)) {
        Debug.LogError("Cannot make a transform the child of itself or of its own children");
        return;
      }
      Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
      if (!ReferenceEquals(parentTransform, null)) parentTransform.children.Remove(this);
      parentTransform = p;
      if (!ReferenceEquals(p, null)) p.children.Add(this);
      if (worldPositionStays) {
        position = wp; rotation = wr;
        localScl = ReferenceEquals(p, null) ? ws : Div(ws, p.lossyScale);
      }
      if (!ReferenceEquals(gameObject, null)) gameObject.RefreshTree();
    }

    /// <summary>Hooks this transform under p keeping local values and without messages (used while cloning).</summary>
    internal void AttachSilently(Transform p) {
      parentTransform = p;
      p.children.Add(this);
    }

    public Transform root {
      get { Transform t = this; while (!ReferenceEquals(t.parentTransform, null)) t = t.parentTransform; return t; }
    }

    public int childCount { get { return children.Count; } }

    /// <summary>
    /// An index out of range throws the list's ArgumentOutOfRangeException in this stub, unlike
    /// Unity, which throws a UnityException.
    /// </summary>
    public Transform GetChild(int index) { return children[index]; }

    public bool IsChildOf(Transform p) {
      for (Transform t = this; !ReferenceEquals(t, null); t = t.parentTransform) if (ReferenceEquals(t, p)) return true;
      return false;
    }

    /// <summary>Finds a child by name, or by a path like "a/b".</summary>
    public Transform Find(string n) {
      if (n == null) return null;
      Transform cur = this;
      foreach (string part in n.Split('/')) {
        if (part.Length == 0) continue;
        Transform found = null;
        foreach (Transform ch in cur.children) if (ch.name == part) { found = ch; break; }
        if (found == null) return null;
        cur = found;
      }
      return cur;
    }

    public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

    // ---- local values ----

    public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
    public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
    public Vector3 localScale { get { return localScl; } set { localScl = value; } }

    // ---- world values ----

    public Vector3 position {
      get { return ReferenceEquals(parentTransform, null) ? localPos : parentTransform.TransformPoint(localPos); }
      set { localPos = ReferenceEquals(parentTransform, null) ? value : parentTransform.InverseTransformPoint(value); }
    }

    public Quaternion rotation {
      get { return ReferenceEquals(parentTransform, null) ? localRot : parentTransform.rotation * localRot; }
      set { localRot = ReferenceEquals(parentTransform, null) ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
    }

    public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

    public Vector3 lossyScale {
      // Scales multiply axis by axis up the hierarchy and rotations are ignored, unlike Unity,
      // where a rotated parent with non-uniform scale changes the child's lossyScale.
      get { return ReferenceEquals(parentTransform, null) ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
    }

    public Vector3 forward {
      get { return rotation * new Vector3(0f, 0f, 1f); }
      set { rotation = Quaternion.LookRotation(value, new Vector3(0f, 1f, 0f)); }
    }
    public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }

    public Matrix4x4 localToWorldMatrix {
      get {
        Matrix4x4 local = Matrix4x4.TRS(localPos, localRot, localScl);
        return ReferenceEquals(parentTransform, null) ? local : parentTransform.localToWorldMatrix * local;
      }
    }

    public Vector3 TransformPoint(Vector3 p) {
      Vector3 inParent = localPos + localRot * Vector3.Scale(localScl, p);
      return ReferenceEquals(parentTransform, null) ? inParent : parentTransform.TransformPoint(inParent);
    }

    public Vector3 InverseTransformPoint(Vector3 p) {
      Vector3 inParent = ReferenceEquals(parentTransform, null) ? p : parentTransform.InverseTransformPoint(p);
      return Div(Quaternion.Inverse(localRot) * (inParent - localPos), localScl);
    }

    public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

    // ---- movement ----

    /// <summary>Moves along the object's own axes.</summary>
    public void Translate(Vector3 translation) { position = position + TransformDirection(translation); }

    /// <summary>Rotates around the object's own axes by Euler angles in degrees.</summary>
    public void Rotate(Vector3 eulers) { localRot = localRot * Quaternion.Euler(eulers); }

    public void LookAt(Transform target) { if (target != null) LookAt(target.position, new Vector3(0f, 1f, 0f)); }
    public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, new Vector3(0f, 1f, 0f)); }

    public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
      Vector3 dir = worldPosition - position;
      if (dir.magnitude < 1e-6f) return;
      rotation = Quaternion.LookRotation(dir, worldUp);
    }
  }
}
