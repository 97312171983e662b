// Stand-in for UnityEngine.Resources (Unity engine): assets from files under Resources.Root, plus prefabs the host registers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json.Nodes;

namespace UnityEngine {
  /// <summary>
  /// Loads .asset JSON files as ScriptableObjects ({"$type":"DamageUp", fields...}), other files as TextAssets,
  /// and prefabs registered by the host. Results are cached; each asset's instance id comes from its path.
  /// </summary>
  public static class Resources {
    private static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
    private static string indexedRoot;
    /// <summary>lowercase path without extension -> full file path.</summary>
    private static Dictionary<string, string> files;
    private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
    private static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
    private static readonly string[] textExtensions = { ".txt", ".tsv", ".csv", ".json", ".xml", ".bytes", ".html", ".htm", ".yaml" };

    private static string Normalize(string path) {
      return (path ?? string.Empty).Replace('\\', '/').Trim().Trim('/');
    }

    private static string Key(string path) { return Normalize(path).ToLowerInvariant(); }

    /// <summary>FNV-1a over the normalized path, 31 bits, never 0.</summary>
    internal static int StableId(string path) {
      uint h = 2166136261;
      foreach (char ch in Key(path)) { h ^= ch; h *= 16777619; }
      int id = (int)(h & 0x7FFFFFFF);
      return id == 0 ? 1 : id;
    }

    private static Dictionary<string, string> Files() {
      if (files != null && indexedRoot == root) return files;
      files = new Dictionary<string, string>();
      indexedRoot = root;
      if (!Directory.Exists(root)) return files;
      List<string> all = new List<string>(Directory.GetFiles(root, "*", SearchOption.AllDirectories));
      all.Sort(StringComparer.Ordinal);
      foreach (string full in all) {
        string ext = Path.GetExtension(full).ToLowerInvariant();
        if (ext != ".asset" && Array.IndexOf(textExtensions, ext) < 0) continue;
        string rel = Path.GetRelativePath(root, full);
        string key = Key(rel.Substring(0, rel.Length - ext.Length));
        string existing;
        if (files.TryGetValue(key, out existing) && Path.GetExtension(existing).ToLowerInvariant() == ".asset") continue;
        files[key] = full;
      }
      return files;
    }

    /// <summary>Stand-in only: makes a prefab loadable at the path. It becomes an asset: no messages, not in the scene.</summary>
    public static void RegisterPrefab(string path, Object prefab) {
      if (Object.IsNullLike(prefab)) return;
      string key = Key(path);
      prefabs[key] = prefab;
      cache[key] = prefab;
      MarkAsset(prefab);
      prefab.SetInstanceId(StableId(path));
    }

    private static void MarkAsset(Object prefab) {
      GameObject go = prefab as GameObject;
      if (ReferenceEquals(go, null)) {
        Component c = prefab as Component;
        if (!ReferenceEquals(c, null)) go = c.gameObject;
      }
      prefab.isAsset = true;
      if (ReferenceEquals(go, null)) return;
      go.isAsset = true;
      if (!ReferenceEquals(go.transform.parent, null)) go.transform.parent.RemoveChild(go.transform);
      go.RefreshTree();
    }

    public static Object Load(string path) { return Load(path, typeof(Object)); }

    public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

    public static Object Load(string path, Type systemTypeInstance) {
      Object o = LoadKey(Key(path));
      if (o == null || !systemTypeInstance.IsInstanceOfType(o)) {
        GameObject go = o as GameObject;
        if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
        return null;
      }
      return o;
    }

    private static Object LoadKey(string key) {
      Object o;
      if (cache.TryGetValue(key, out o)) {
        if (o != null) return o;
        cache.Remove(key);
      }
      string full;
      if (!Files().TryGetValue(key, out full)) return null;
      o = ReadFile(full, key);
      if (o != null) cache[key] = o;
      return o;
    }

    private static Object ReadFile(string full, string key) {
      string ext = Path.GetExtension(full).ToLowerInvariant();
      string name = Path.GetFileNameWithoutExtension(full);
      Object result;
      if (ext == ".asset") {
        JsonObject json = JsonNode.Parse(File.ReadAllText(full)) as JsonObject;
        if (json == null || json["$type"] == null) { Debug.LogError("Asset without $type: " + full); return null; }
        string typeName = json["$type"].GetValue<string>();
        Type t = CoreTypes.Find(typeName);
        if (t == null || !typeof(ScriptableObject).IsAssignableFrom(t)) { Debug.LogError("Unknown asset type " + typeName + " in " + full); return null; }
        ScriptableObject so = (ScriptableObject)Activator.CreateInstance(t, true);
        so.name = name;
        so.native = true;
        so.isAsset = true;
        so.SetInstanceId(StableId(key));
        cache[key] = so;
        JsonUtility.ReadFields(json, so, true);
        CoreMessages.Call(so, "Awake");
        CoreMessages.Call(so, "OnEnable");
        result = so;
      } else {
        // The file's bytes are decoded as UTF-8 and the TextAsset is built from that text alone,
        // so bytes that are not valid UTF-8 do not survive, whereas Unity keeps a .bytes file's
        // raw content for TextAsset.bytes.
        byte[] bytes = File.ReadAllBytes(full);
        string text = Encoding.UTF8.GetString(bytes);
        if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);
        TextAsset ta = new TextAsset(text);
        ta.name = name;
        ta.isAsset = true;
        ta.SetInstanceId(StableId(key));
        result = ta;
      }
      return result;
    }

    public static T[] LoadAll<T>(string path) where T : Object {
      Object[] all = LoadAll(path, typeof(T));
      T[] res = new T[all.Length];
      for (int i = 0; i < all.Length; i++) res[i] = (T)all[i];
      return res;
    }

    public static Object[] LoadAll(string path, Type systemTypeInstance) {
      string prefix = Key(path);
      if (prefix.Length > 0) prefix += "/";
      SortedSet<string> keys = new SortedSet<string>(StringComparer.Ordinal);
      foreach (string k in Files().Keys) if (k.StartsWith(prefix, StringComparison.Ordinal)) keys.Add(k);
      foreach (string k in prefabs.Keys) if (k.StartsWith(prefix, StringComparison.Ordinal)) keys.Add(k);
      List<Object> res = new List<Object>();
      foreach (string k in keys) {
        Object o = LoadKey(k);
        if (o != null && systemTypeInstance.IsInstanceOfType(o)) res.Add(o);
      }
      return res.ToArray();
    }

    /// <summary>Every live object of the type: loaded assets, inactive objects and prefabs included.</summary>
    public static T[] FindObjectsOfTypeAll<T>() where T : Object {
      List<T> res = new List<T>();
      foreach (Object o in Object.all.ToArray()) {
        T t = o as T;
        if (!ReferenceEquals(t, null) && Object.Findable(o)) res.Add(t);
      }
      return res.ToArray();
    }

    /// <summary>Loads the file asset whose stable id is this (JsonUtility references after a restart).</summary>
    internal static Object FindByInstanceId(int id) {
      if (id <= 0) return null;
      foreach (string k in Files().Keys)
        if (StableId(k) == id) return LoadKey(k);
      return null;
    }
  }
}
