// Stand-in for Unity's serialized-field rules and object cloning (Unity engine): used by Instantiate, JsonUtility and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
  /// <summary>Which fields Unity serializes, and copying them between objects.</summary>
  internal static class CoreSerializer {
    private static readonly Dictionary<Type, FieldInfo[]> unityFields = new Dictionary<Type, FieldInfo[]>();
    private static readonly Dictionary<Type, FieldInfo[]> cloneFields = new Dictionary<Type, FieldInfo[]>();
    private static readonly Assembly stubAssembly = typeof(Object).Assembly;

    private static bool IsStop(Type t) {
      return t == null || CoreMessages.IsCoreType(t) || t == typeof(TextAsset) || t == typeof(ValueType);
    }

    /// <summary>Unity's rule: public or [SerializeField], not static, const, readonly or [NonSerialized]. Base class fields first.</summary>
    internal static FieldInfo[] SerializedFields(Type type) {
      FieldInfo[] res;
      if (unityFields.TryGetValue(type, out res)) return res;
      List<Type> chain = new List<Type>();
      for (Type t = type; !IsStop(t); t = t.BaseType) chain.Insert(0, t);
      List<FieldInfo> list = new List<FieldInfo>();
      foreach (Type t in chain)
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
          if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
          if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
          if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
          list.Add(f);
        }
      res = list.ToArray();
      unityFields[type] = res;
      return res;
    }

    /// <summary>Fields copied by Instantiate: Unity's serialized fields of game types, every field of the other stand-ins' types.</summary>
    internal static FieldInfo[] CloneFields(Type type) {
      FieldInfo[] res;
      if (cloneFields.TryGetValue(type, out res)) return res;
      List<FieldInfo> list = new List<FieldInfo>();
      for (Type t = type; !IsStop(t); t = t.BaseType) {
        bool stub = t.Assembly == stubAssembly;
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
          if (f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
          if (!stub && (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)))) continue;
          list.Add(f);
        }
      }
      res = list.ToArray();
      cloneFields[type] = res;
      return res;
    }

    internal static bool IsSerializableClass(Type t) {
      return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray && !t.IsAbstract
        && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
    }

    internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

    internal static object NewInstance(Type t) {
      try { return Activator.CreateInstance(t, true); } catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
    }

    /// <summary>Copies the fields of src onto dst; references to objects in map are replaced by their copies.</summary>
    internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map) {
      foreach (FieldInfo f in CloneFields(src.GetType())) {
        bool stub = f.DeclaringType.Assembly == stubAssembly;
        object v;
        if (CopyValue(f.GetValue(src), map, stub, 0, out v)) f.SetValue(dst, v);
      }
    }

    /// <summary>A copy of a serialized value; false when Unity would not serialize it (the destination keeps its own value).</summary>
    internal static bool CopyValue(object v, Dictionary<Object, Object> map, bool shallowOk, int depth, out object result) {
      result = v;
      // A null field stays null in the copy here, while Unity's serializer gives a null field of a
      // [Serializable] class type a new default instance.
      if (v == null) return true;
      Object o = v as Object;
      if (!ReferenceEquals(o, null)) {
        Object m;
        if (map != null && map.TryGetValue(o, out m)) result = m;
        return true;
      }
      Type t = v.GetType();
      // Every value type is copied as it is here, while Unity serializes a custom struct only when
      // it is marked [Serializable].
      if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return true;
      if (depth > 10) { result = null; return shallowOk; }
      Array arr = v as Array;
      // Arrays and lists nested inside arrays or lists are copied element by element here, while
      // Unity does not serialize nested collections such as jagged arrays or lists of lists.
      if (arr != null && arr.Rank == 1) {
        Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
        for (int i = 0; i < arr.Length; i++) {
          object e;
          if (CopyValue(arr.GetValue(i), map, shallowOk, depth + 1, out e)) copy.SetValue(e, i);
        }
        result = copy;
        return true;
      }
      if (IsList(t)) {
        IList src = (IList)v;
        IList copy = (IList)Activator.CreateInstance(t);
        foreach (object item in src) {
          object e;
          copy.Add(CopyValue(item, map, shallowOk, depth + 1, out e) ? e : null);
        }
        result = copy;
        return true;
      }
      // The copy takes the value's runtime type, while Unity's plain serialization uses the
      // field's declared type, so a derived instance would come back as the base class there.
      if (IsSerializableClass(t)) {
        object copy = NewInstance(t);
        foreach (FieldInfo f in SerializedFields(t)) {
          object e;
          if (CopyValue(f.GetValue(v), map, shallowOk, depth + 1, out e)) f.SetValue(copy, e);
        }
        result = copy;
        return true;
      }
      return shallowOk;
    }
  }

  /// <summary>Instantiate: copies a GameObject tree (or a ScriptableObject) with its components' serialized fields.</summary>
  internal static class CoreCloner {
    internal static Object Clone(Object original) {
      if (Object.IsNullLike(original)) throw new ArgumentException("The Object you want to instantiate is null.");
      GameObject srcGo = original as GameObject;
      Component srcComp = original as Component;
      if (ReferenceEquals(srcGo, null) && !ReferenceEquals(srcComp, null)) srcGo = srcComp.gameObject;
      if (ReferenceEquals(srcGo, null)) {
        Object copy = (Object)CoreSerializer.NewInstance(original.GetType());
        copy.native = true;
        CoreSerializer.CopyFields(original, copy, new Dictionary<Object, Object>());
        copy.name = original.name + "(Clone)";
        if (copy is ScriptableObject) { CoreMessages.Call(copy, "Awake"); CoreMessages.Call(copy, "OnEnable"); }
        return copy;
      }
      Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
      List<Component> pairsSrc = new List<Component>();
      GameObject root = Shell(srcGo, map, pairsSrc);
      foreach (Component c in pairsSrc) CoreSerializer.CopyFields(c, map[c], map);
      root.name = srcGo.name + "(Clone)";
      Transform rt = root.transform;
      if (!ReferenceEquals(srcGo.transform.parent, null)) {
        rt.localPosition = srcGo.transform.position;
        rt.localRotation = srcGo.transform.rotation;
        rt.localScale = srcGo.transform.lossyScale;
      }
      root.RefreshTree();
      return ReferenceEquals(srcComp, null) ? root : map[srcComp];
    }

    private static GameObject Shell(GameObject src, Dictionary<Object, Object> map, List<Component> pairs) {
      GameObject go = new GameObject(src.name);
      go.tag = src.tag;
      go.layer = src.layer;
      go.hideFlags = src.hideFlags;
      go.SetActiveSilently(src.activeSelf);
      map[src] = go;
      map[src.transform] = go.transform;
      go.transform.localPosition = src.transform.localPosition;
      go.transform.localRotation = src.transform.localRotation;
      go.transform.localScale = src.transform.localScale;
      foreach (Component c in src.components) {
        if (c is Transform || c.destroyed) continue;
        Component nc = go.AddComponentSilently(c.GetType());
        Behaviour b = c as Behaviour;
        if (!ReferenceEquals(b, null)) ((Behaviour)nc).enabledFlag = b.enabledFlag;
        map[c] = nc;
        pairs.Add(c);
      }
      foreach (Transform ch in src.transform.ChildrenSnapshot()) {
        GameObject cg = Shell(ch.gameObject, map, pairs);
        cg.transform.AttachSilently(go.transform);
      }
      return go;
    }
  }
}
