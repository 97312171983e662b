// Stand-in for UnityEngine.GameObject (Unity engine): components, activation with OnEnable/OnDisable, SendMessage, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  /// <summary>An object in the scene: a Transform plus components.</summary>
  public sealed class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    private bool activeSelfFlag = true;
    private Transform ownTransform;
    internal bool dontDestroyOnLoad;
    private string tagValue = "Untagged";

    public GameObject(string name) {
      SetObjectName(name);
      ownTransform = new Transform();
      ownTransform.AttachTo(this);
      components.Add(ownTransform);
    }

    public GameObject(string name, params Type[] components) : this(name) {
      if (components != null)
        foreach (Type t in components) AddComponent(t);
    }

    public Transform transform { get { return ownTransform; } }
    public GameObject gameObject { get { return this; } }

    public string tag {
      get { return tagValue; }
      // Any string is stored here; Unity throws a UnityException when the tag is not defined in
      // the project's tag list.
      set { tagValue = value ?? "Untagged"; }
    }

    /// <summary>
    /// Any int is kept here; Unity only accepts layers 0 to 31 and reports an error for other
    /// values.
    /// </summary>
    public int layer { get; set; }

    public bool CompareTag(string tag) { return tagValue == tag; }

    public bool activeSelf { get { return activeSelfFlag; } }

    public bool activeInHierarchy {
      get {
        if (destroyed || isAsset || !activeSelfFlag) return false;
        Transform p = ownTransform.parent;
        return ReferenceEquals(p, null) || p.gameObject.activeInHierarchy;
      }
    }

    /// <summary>Activates or deactivates; components below get Awake/OnEnable or OnDisable as their state changes.</summary>
    public void SetActive(bool value) {
      // A destroyed object is silently ignored here, whereas Unity throws a
      // MissingReferenceException when a destroyed GameObject is used.
      if (destroyed || activeSelfFlag == value) return;
      activeSelfFlag = value;
      RefreshTree();
    }

    internal void SetActiveSilently(bool value) { activeSelfFlag = value; }

    /// <summary>Brings every component of this object and its children in line with the active state.</summary>
    internal void RefreshTree() {
      if (destroyed) return;
      foreach (Component c in components.ToArray()) if (!c.destroyed) c.RefreshState();
      foreach (Transform ch in ownTransform.ChildrenSnapshot()) if (!ch.destroyed) ch.gameObject.RefreshTree();
    }

    internal void CollectTree(List<GameObject> into) {
      into.Add(this);
      foreach (Transform ch in ownTransform.ChildrenSnapshot()) ch.gameObject.CollectTree(into);
    }

    internal void DestroyTree() {
      if (destroyed) return;
      List<GameObject> tree = new List<GameObject>();
      CollectTree(tree);
      foreach (GameObject g in tree)
        foreach (Component c in g.components.ToArray()) {
          c.Disable();
          MonoBehaviour mb = c as MonoBehaviour;
          if (!ReferenceEquals(mb, null)) { CoreCoroutines.StopAll(mb); CoreInvokes.CancelAll(mb); }
        }
      foreach (GameObject g in tree)
        foreach (Component c in g.components.ToArray()) {
          if (c.awoken) { c.awoken = false; CoreMessages.Call(c, "OnDestroy"); }
        }
      Transform p = ownTransform.parent;
      if (!ReferenceEquals(p, null)) p.RemoveChild(ownTransform);
      foreach (GameObject g in tree) {
        foreach (Component c in g.components.ToArray()) c.Unregister();
        g.Unregister();
      }
    }

    // ---- components ----

    public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

    /// <summary>Creates the component with its parameterless constructor; Awake and OnEnable run before it returns if the object is active.</summary>
    public Component AddComponent(Type componentType) {
      // A destroyed object gives null here, whereas Unity throws a MissingReferenceException.
      if (destroyed) return null;
      foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
        foreach (Type t in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
          if (t != null && t != componentType && GetComponent(t) == null) AddComponent(t);
      }
      Component c = AddComponentSilently(componentType);
      c.RefreshState();
      return c;
    }

    internal Component AddComponentSilently(Type componentType) {
      Component c = (Component)Activator.CreateInstance(componentType, true);
      c.AttachTo(this);
      components.Add(c);
      return c;
    }

    internal void RemoveComponent(Component c) { components.Remove(c); }

    public T GetComponent<T>() {
      foreach (Component c in components) if (!c.destroyed && c is T) return (T)(object)c;
      return default(T);
    }

    public Component GetComponent(Type type) {
      foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
      return null;
    }

    public T[] GetComponents<T>() {
      List<T> res = new List<T>();
      foreach (Component c in components) if (!c.destroyed && c is T) res.Add((T)(object)c);
      return res.ToArray();
    }

    private void CollectInChildren(Type type, bool includeInactive, List<Component> into, bool firstOnly) {
      if (destroyed) return;
      if (!includeInactive && !activeInHierarchy) return;
      foreach (Component c in components) {
        if (!c.destroyed && type.IsInstanceOfType(c)) { into.Add(c); if (firstOnly) return; }
      }
      foreach (Transform ch in ownTransform.ChildrenSnapshot()) {
        ch.gameObject.CollectInChildren(type, includeInactive, into, firstOnly);
        if (firstOnly && into.Count > 0) return;
      }
    }

    public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

    public T GetComponentInChildren<T>(bool includeInactive) {
      List<Component> res = new List<Component>();
      CollectInChildren(typeof(T), includeInactive, res, true);
      return res.Count > 0 ? (T)(object)res[0] : default(T);
    }

    public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

    public T[] GetComponentsInChildren<T>(bool includeInactive) {
      List<Component> res = new List<Component>();
      CollectInChildren(typeof(T), includeInactive, res, false);
      T[] arr = new T[res.Count];
      for (int i = 0; i < res.Count; i++) arr[i] = (T)(object)res[i];
      return arr;
    }

    public T GetComponentInParent<T>() {
      Component c = GetComponentInParent(typeof(T));
      return c == null ? default(T) : (T)(object)c;
    }

    public Component GetComponentInParent(Type type) {
      for (Transform t = ownTransform; !ReferenceEquals(t, null); t = t.parent) {
        GameObject g = t.gameObject;
        if (!g.activeInHierarchy) continue;
        Component c = g.GetComponent(type);
        if (c != null) return c;
      }
      return null;
    }

    public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

    public T[] GetComponentsInParent<T>(bool includeInactive) {
      List<T> res = new List<T>();
      for (Transform t = ownTransform; !ReferenceEquals(t, null); t = t.parent) {
        GameObject g = t.gameObject;
        if (!includeInactive && !g.activeInHierarchy) continue;
        res.AddRange(g.GetComponents<T>());
      }
      return res.ToArray();
    }

    // ---- messages ----

    public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
    public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

    /// <summary>Calls the method on every component of this object (any accessibility, disabled behaviours too).</summary>
    public void SendMessage(string methodName, object value, SendMessageOptions options) {
      if (destroyed || !activeInHierarchy) return;
      bool received = false;
      foreach (Component c in components.ToArray()) {
        if (c.destroyed) continue;
        if (CoreMessages.Send(c, methodName, value)) received = true;
      }
      if (!received && options == SendMessageOptions.RequireReceiver)
        Debug.LogError("SendMessage " + methodName + " has no receiver!");
    }

    // ---- static find ----

    /// <summary>The first active object with that name; a name with '/' is a path from a root object.</summary>
    public static GameObject Find(string name) {
      if (name == null) return null;
      string[] parts = name.Trim('/').Split('/');
      foreach (Object o in all.ToArray()) {
        GameObject g = o as GameObject;
        if (ReferenceEquals(g, null) || !g.activeInHierarchy || g.name != parts[0]) continue;
        if (parts.Length == 1) return g;
        if (!ReferenceEquals(g.transform.parent, null)) continue;
        Transform t = g.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
      }
      return null;
    }
  }
}
