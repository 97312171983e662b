// The host's one helper: what Unity's scene loading and serializer do for a scene file
// (create objects, add components, set their serialized fields, fill lists from the assets).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Kit {
  private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

  /// <summary>Creates a GameObject, under parent when given.</summary>
  public static GameObject Go(string name, GameObject parent = null, bool active = true) {
    GameObject go = new GameObject(name);
    if (parent != null) {
      go.transform.SetParent(parent.transform, false);
    }
    if (!active) {
      go.SetActive(false);
    }
    return go;
  }

  /// <summary>Adds the component and sets its fields by name from an anonymous object (as the serializer would).</summary>
  public static T Add<T>(GameObject go, object fields = null) where T : Component {
    T c = go.AddComponent<T>();
    if (fields != null) {
      foreach (PropertyInfo p in fields.GetType().GetProperties()) {
        Set(c, p.Name, p.GetValue(fields));
      }
    }
    return c;
  }

  /// <summary>Sets a field (public or private, base classes included) or a settable property by name.
  /// Arrays and lists are converted to the field's collection type.</summary>
  public static void Set(object target, string field, object value) {
    for (Type t = target.GetType(); t != null; t = t.BaseType) {
      FieldInfo f = t.GetField(field, FieldFlags);
      if (f != null) {
        f.SetValue(target, Convert(value, f.FieldType));
        return;
      }
    }
    PropertyInfo p = target.GetType().GetProperty(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    if (p != null && p.CanWrite) {
      p.SetValue(target, Convert(value, p.PropertyType));
      return;
    }
    throw new ArgumentException("No field '" + field + "' on " + target.GetType().Name);
  }

  /// <summary>Reads a field by name (public or private, base classes included); null when there is none.</summary>
  public static object Get(object target, string field) {
    for (Type t = target.GetType(); t != null; t = t.BaseType) {
      FieldInfo f = t.GetField(field, FieldFlags);
      if (f != null) {
        return f.GetValue(target);
      }
    }
    return null;
  }

  private static object Convert(object value, Type type) {
    if (value == null || type.IsInstanceOfType(value)) {
      return value;
    }
    IEnumerable items = value as IEnumerable;
    if (items != null && !(value is string)) {
      if (type.IsArray) {
        Type e = type.GetElementType();
        List<object> list = items.Cast<object>().ToList();
        Array a = Array.CreateInstance(e, list.Count);
        for (int i = 0; i < list.Count; i++) a.SetValue(Convert(list[i], e), i);
        return a;
      }
      if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
        Type e = type.GetGenericArguments()[0];
        IList l = (IList)Activator.CreateInstance(type);
        foreach (object o in items) l.Add(Convert(o, e));
        return l;
      }
    }
    // A GameObject given where a component is wanted (and back), as the inspector allows.
    GameObject go = value as GameObject;
    if (go != null && typeof(Component).IsAssignableFrom(type)) {
      return go.GetComponent(type);
    }
    Component c = value as Component;
    if (c != null && type == typeof(GameObject)) {
      return c.gameObject;
    }
    return System.Convert.ChangeType(value, type);
  }

  /// <summary>Sets the serialized fields of target from a JSON file in Resources (the inspector values
  /// the editor would have saved; asset references as resource paths), as Unity loads a scene.</summary>
  public static void Settings(object target, string resourcePath) {
    TextAsset text = Resources.Load<TextAsset>(resourcePath);
    if (text == null) {
      Debug.LogWarning("No settings " + resourcePath);
      return;
    }
    JsonUtility.FromJsonOverwrite(text.text, target);
  }

  /// <summary>Resources.Load.</summary>
  public static T Asset<T>(string resourcePath) where T : Object {
    return Resources.Load<T>(resourcePath);
  }

  /// <summary>Resources.LoadAll of the folder, sorted by name.</summary>
  public static List<T> Assets<T>(string folder) where T : Object {
    return Resources.LoadAll<T>(folder).OrderBy(a => a.name, StringComparer.Ordinal).ToList();
  }

  /// <summary>Activates the roots built inactive (Awake and OnEnable run now, fields already set).</summary>
  public static void Activate(params GameObject[] roots) {
    foreach (GameObject root in roots) {
      root.SetActive(true);
    }
  }

  /// <summary>A named child with a widget (UILabel, UISprite, UITexture) or any component.</summary>
  public static T Widget<T>(string name, GameObject parent, bool active = true) where T : Component {
    return Add<T>(Go(name, parent, active));
  }

  /// <summary>Blank art for every serialized field of c that is still empty: a child object named
  /// after the field (first letter upper case) carrying the field's widget or component; a GameObject
  /// field gets an empty child; a Material or Texture field a blank one. Lists are left alone.</summary>
  public static void Placeholders(Component c) {
    for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
      foreach (FieldInfo f in t.GetFields(FieldFlags)) {
        if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsStatic) continue;
        object v = f.GetValue(c);
        if (v is Object && (Object)v != null) continue;
        string name = char.ToUpperInvariant(f.Name[0]) + f.Name.Substring(1);
        if (f.FieldType == typeof(GameObject)) {
          f.SetValue(c, Go(name, c.gameObject));
        }
        else if (f.FieldType == typeof(Transform)) {
          f.SetValue(c, Go(name, c.gameObject).transform);
        }
        else if (typeof(UIWidget).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(UIGrid)
                 || f.FieldType == typeof(Animator) || f.FieldType == typeof(ParticleSystemRenderer)) {
          f.SetValue(c, Go(name, c.gameObject).AddComponent(f.FieldType));
        }
        else if (f.FieldType == typeof(Material)) {
          f.SetValue(c, new Material(Shader.Find("Standard")) { name = name });
        }
        else if (f.FieldType == typeof(Texture) || f.FieldType == typeof(Texture2D)) {
          f.SetValue(c, new Texture2D(2, 2) { name = name });
        }
      }
    }
  }

  /// <summary>A list field filled with count new children, each a named GameObject with component T.</summary>
  public static List<T> Many<T>(GameObject parent, string baseName, int count, bool active = true) where T : Component {
    List<T> list = new List<T>();
    for (int i = 0; i < count; i++) {
      list.Add(Add<T>(Go(baseName + (i + 1), parent, active)));
    }
    return list;
  }
}
