// Stand-in for Unity's message dispatch (Unity engine): finds Awake/Update/... and SendMessage targets by name through reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
  /// <summary>Finds methods by name on the most derived type, any accessibility, and calls them.</summary>
  internal static class CoreMessages {
    private static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();
    /// <summary>How many engine-dispatched messages are running right now.</summary>
    internal static int depth;

    internal static bool IsCoreType(Type t) {
      return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
        || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(object);
    }

    /// <summary>All instance methods with that name, the most derived declaration first.</summary>
    internal static MethodInfo[] Find(Type type, string name) {
      var key = (type, name);
      MethodInfo[] res;
      if (cache.TryGetValue(key, out res)) return res;
      List<MethodInfo> list = new List<MethodInfo>();
      for (Type t = type; t != null && !IsCoreType(t); t = t.BaseType) {
        foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
          if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
          bool overridden = false;
          foreach (MethodInfo seen in list)
            if (seen.GetParameters().Length == m.GetParameters().Length && seen.GetBaseDefinition() == m.GetBaseDefinition()) overridden = true;
          if (!overridden) list.Add(m);
        }
      }
      res = list.ToArray();
      cache[key] = res;
      return res;
    }

    /// <summary>Calls a parameterless message if the object has it. Exceptions are logged, as Unity does.</summary>
    internal static bool Call(object target, string name) {
      foreach (MethodInfo m in Find(target.GetType(), name)) {
        if (m.GetParameters().Length != 0) continue;
        Run(target, m, null);
        return true;
      }
      return false;
    }

    /// <summary>SendMessage to one object: a one-parameter method taking the value, else a parameterless one.</summary>
    internal static bool Send(object target, string name, object value) {
      MethodInfo best = null;
      foreach (MethodInfo m in Find(target.GetType(), name)) {
        ParameterInfo[] ps = m.GetParameters();
        if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) { best = m; break; }
        if (ps.Length == 0 && best == null) best = m;
      }
      if (best == null) return false;
      Run(target, best, best.GetParameters().Length == 1 ? new object[] { value } : null);
      return true;
    }

    /// <summary>Calls a method by name and returns its result (StartCoroutine(string), Invoke).</summary>
    internal static object Invoke(object target, string name, object value) {
      foreach (MethodInfo m in Find(target.GetType(), name)) {
        ParameterInfo[] ps = m.GetParameters();
        if (ps.Length == 0) return Run(target, m, null);
        if (ps.Length == 1) return Run(target, m, new object[] { value });
      }
      Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
      return null;
    }

    private static object Run(object target, MethodInfo m, object[] args) {
      depth++;
      try {
        return m.Invoke(target, args);
      } catch (TargetInvocationException ex) {
        Debug.LogException(ex.InnerException ?? ex);
        return null;
      } finally {
        depth--;
      }
    }
  }

  /// <summary>Finds game types by name (asset files name their type).</summary>
  internal static class CoreTypes {
    private static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();

    internal static Type Find(string name) {
      Type t;
      if (cache.TryGetValue(name, out t)) return t;
      foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
        t = a.GetType(name, false);
        if (t != null) break;
      }
      if (t == null) {
        foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
          Type[] types;
          try { types = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { types = ex.Types; }
          foreach (Type x in types) if (x != null && x.Name == name) { t = x; break; }
          if (t != null) break;
        }
      }
      if (t != null) cache[name] = t;
      return t;
    }
  }
}
