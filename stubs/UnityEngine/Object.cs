// Stand-in for UnityEngine.Object (Unity engine): names, instance ids, Unity's null semantics, Destroy, Instantiate, Find.
using System.Collections.Generic;

namespace UnityEngine {
  /// <summary>Base of every engine object. Only name and hideFlags are public settable properties (XmlSerializer shape).</summary>
  public class Object {
    internal static readonly List<Object> all = new List<Object>();
    internal static readonly Dictionary<int, Object> byId = new Dictionary<int, Object>();
    internal static int nextRuntimeId = 0;

    internal int instanceId;
    internal bool destroyed;
    private string objectName = string.Empty;
    private HideFlags flags;

    public Object() {
      instanceId = --nextRuntimeId;
      byId[instanceId] = this;
      all.Add(this);
    }

    public string name {
      get { return GetObjectName(); }
      set { SetObjectName(value); }
    }

    public HideFlags hideFlags {
      get { return flags; }
      set { flags = value; }
    }

    internal virtual string GetObjectName() { return objectName; }
    internal virtual void SetObjectName(string value) { objectName = value ?? string.Empty; }

    public int GetInstanceID() { return instanceId; }

    /// <summary>Gives the object another id (assets get a stable id from their resource path).</summary>
    internal void SetInstanceId(int id) {
      Object cur;
      if (byId.TryGetValue(instanceId, out cur) && ReferenceEquals(cur, this)) byId.Remove(instanceId);
      instanceId = id;
      byId[id] = this;
    }

    internal static Object FindById(int id) {
      Object o;
      if (id != 0 && byId.TryGetValue(id, out o) && !o.destroyed) return o;
      return null;
    }

    internal void Unregister() {
      destroyed = true;
      Object cur;
      if (byId.TryGetValue(instanceId, out cur) && ReferenceEquals(cur, this)) byId.Remove(instanceId);
      all.Remove(this);
    }

    internal static bool IsNullLike(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

    public static bool operator ==(Object a, Object b) {
      bool an = IsNullLike(a), bn = IsNullLike(b);
      if (an || bn) return an && bn;
      return ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) { return !(a == b); }

    public static implicit operator bool(Object o) { return !IsNullLike(o); }

    public override bool Equals(object other) {
      if (other == null) return destroyed;
      Object o = other as Object;
      if (ReferenceEquals(o, null)) return false;
      return this == o;
    }

    public override int GetHashCode() { return base.GetHashCode(); }

    public override string ToString() { return name + " (" + GetType().FullName + ")"; }

    // ---- Destroy ----

    public static void Destroy(Object obj) { Destroy(obj, 0f); }

    /// <summary>Takes effect at the end of the current frame (or once t seconds of scaled time have passed).</summary>
    public static void Destroy(Object obj, float t) {
      if (IsNullLike(obj)) return;
      Engine.QueueDestroy(obj, t > 0f ? Time.time + t : float.NegativeInfinity);
    }

    public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

    public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) {
      if (IsNullLike(obj)) return;
      // The allowDestroyingAssets argument is ignored in this stub, so an asset is destroyed like
      // any other object; Unity refuses, with an error, to destroy an asset unless that argument
      // is true.
      DestroyNow(obj);
    }

    internal static void DestroyNow(Object obj) {
      if (IsNullLike(obj)) return;
      GameObject go = obj as GameObject;
      if (!ReferenceEquals(go, null)) { go.DestroyTree(); return; }
      Component c = obj as Component;
      if (!ReferenceEquals(c, null)) {
        if (c is Transform) { DestroyNow(c.gameObject); return; }
        c.DestroyComponent();
        return;
      }
      if (obj is ScriptableObject) {
        CoreMessages.Call(obj, "OnDisable");
        CoreMessages.Call(obj, "OnDestroy");
      }
      obj.Unregister();
    }

    public static void DontDestroyOnLoad(Object target) {
      if (IsNullLike(target)) return;
      GameObject go = target as GameObject;
      if (ReferenceEquals(go, null)) {
        Component c = target as Component;
        if (ReferenceEquals(c, null)) return;
        go = c.gameObject;
      }
      go.transform.root.gameObject.dontDestroyOnLoad = true;
    }

    // ---- Instantiate ----

    public static Object Instantiate(Object original) {
      return CoreCloner.Clone(original);
    }

    public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

    // ---- Find ----

    /// <summary>True when the object belongs to the running scene(s): not an asset and, for GameObjects and components, active.</summary>
    internal static bool IsLiveActive(Object o) {
      if (o.destroyed) return false;
      GameObject go = o as GameObject;
      if (!ReferenceEquals(go, null)) return go.activeInHierarchy;
      Component c = o as Component;
      if (!ReferenceEquals(c, null)) return !ReferenceEquals(c.gameObject, null) && c.gameObject.activeInHierarchy;
      return !o.isAsset;
    }

    internal bool isAsset;
    /// <summary>False for a ScriptableObject made with plain `new` (XmlSerializer): Unity gives it no native object, so Find* skips it.</summary>
    internal bool native = true;

    internal static bool Findable(Object o) {
      return !o.destroyed && (o.native || !(o is ScriptableObject));
    }

    public static T[] FindObjectsOfType<T>() where T : Object {
      List<T> res = new List<T>();
      foreach (Object o in all.ToArray()) {
        T t = o as T;
        if (!ReferenceEquals(t, null) && Findable(o) && IsLiveActive(o)) res.Add(t);
      }
      return res.ToArray();
    }

    public static T FindObjectOfType<T>() where T : Object {
      foreach (Object o in all.ToArray()) {
        T t = o as T;
        if (!ReferenceEquals(t, null) && Findable(o) && IsLiveActive(o)) return t;
      }
      return null;
    }
  }
}
