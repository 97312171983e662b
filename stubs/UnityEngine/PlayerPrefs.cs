// Stand-in for UnityEngine.PlayerPrefs (Unity engine): key/value save kept in a JSON file (env PLAYERPREFS_FILE).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json.Nodes;

namespace UnityEngine {
  /// <summary>
  /// Ints, floats and strings kept in a JSON file whose path is the PLAYERPREFS_FILE environment variable
  /// (default save/playerprefs.json under the current directory). Loaded on first use; every Set and Save writes the file.
  /// </summary>
  public static class PlayerPrefs {
    private static Dictionary<string, int> ints;
    private static Dictionary<string, float> floats;
    private static Dictionary<string, string> strings;

    private static string FilePath {
      get {
        string p = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
        return string.IsNullOrEmpty(p) ? Path.Combine(Directory.GetCurrentDirectory(), "save", "playerprefs.json") : p;
      }
    }

    private static void Ensure() {
      if (ints != null) return;
      ints = new Dictionary<string, int>();
      floats = new Dictionary<string, float>();
      strings = new Dictionary<string, string>();
      string path = FilePath;
      if (!File.Exists(path)) return;
      try {
        JsonObject root = JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
        if (root == null) return;
        JsonObject o = root["ints"] as JsonObject;
        if (o != null) foreach (KeyValuePair<string, JsonNode> kv in o) ints[kv.Key] = kv.Value.GetValue<int>();
        o = root["floats"] as JsonObject;
        if (o != null) foreach (KeyValuePair<string, JsonNode> kv in o) floats[kv.Key] = kv.Value.GetValue<float>();
        o = root["strings"] as JsonObject;
        if (o != null) foreach (KeyValuePair<string, JsonNode> kv in o) strings[kv.Key] = kv.Value.GetValue<string>();
      } catch (Exception ex) {
        Debug.LogError("PlayerPrefs file unreadable (" + path + "): " + ex.Message);
      }
    }

    private static void Write() {
      JsonObject root = new JsonObject();
      JsonObject i = new JsonObject(), f = new JsonObject(), s = new JsonObject();
      foreach (KeyValuePair<string, int> kv in ints) i[kv.Key] = kv.Value;
      foreach (KeyValuePair<string, float> kv in floats)
        f[kv.Key] = float.IsNaN(kv.Value) || float.IsInfinity(kv.Value) ? 0f : kv.Value;
      foreach (KeyValuePair<string, string> kv in strings) s[kv.Key] = kv.Value;
      root["ints"] = i; root["floats"] = f; root["strings"] = s;
      string path = FilePath;
      string dir = Path.GetDirectoryName(Path.GetFullPath(path));
      if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
      File.WriteAllText(path, root.ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
    }

    private static void RemoveOthers(string key) { ints.Remove(key); floats.Remove(key); strings.Remove(key); }

    public static int GetInt(string key) { return GetInt(key, 0); }
    public static int GetInt(string key, int defaultValue) { Ensure(); int v; return ints.TryGetValue(key, out v) ? v : defaultValue; }
    /// <summary>
    /// Each Set in this stub writes the whole file at once; Unity keeps changes in memory and
    /// writes them to disk only on Save or when the application quits normally.
    /// </summary>
    public static void SetInt(string key, int value) { Ensure(); RemoveOthers(key); ints[key] = value; Write(); }

    public static string GetString(string key) { return GetString(key, string.Empty); }
    public static string GetString(string key, string defaultValue) { Ensure(); string v; return strings.TryGetValue(key, out v) ? v : defaultValue; }
    public static void SetString(string key, string value) { Ensure(); RemoveOthers(key); strings[key] = value ?? string.Empty; Write(); }

    public static bool HasKey(string key) { Ensure(); return ints.ContainsKey(key) || floats.ContainsKey(key) || strings.ContainsKey(key); }
    public static void DeleteAll() { Ensure(); ints.Clear(); floats.Clear(); strings.Clear(); Write(); }
    public static void Save() { Ensure(); Write(); }

    /// <summary>Forgets the in-memory copy; the next access reads the file again (Engine.Reset).</summary>
    internal static void Unload() { ints = null; floats = null; strings = null; }
  }
}
