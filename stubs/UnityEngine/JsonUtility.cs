// Stand-in for UnityEngine.JsonUtility (Unity engine): JSON with Unity's serialized-field rules, object references as {"instanceID":N}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine {
  /// <summary>Public and [SerializeField] fields only; nested [Serializable] classes, lists and arrays; enums as ints.</summary>
  public static class JsonUtility {
    /// <summary>
    /// This stub has only ToJson and FromJsonOverwrite; Unity's JsonUtility also has FromJson,
    /// which builds a new object from the JSON.
    /// </summary>
    public static string ToJson(object obj) { return ToJson(obj, false); }

    public static string ToJson(object obj, bool prettyPrint) {
      if (obj == null) return string.Empty;
      using (MemoryStream ms = new MemoryStream()) {
        using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) {
          WriteObject(w, obj, 0);
        }
        return Encoding.UTF8.GetString(ms.ToArray());
      }
    }

    /// <summary>Sets the fields present in the JSON; throws on malformed JSON.</summary>
    public static void FromJsonOverwrite(string json, object objectToOverwrite) {
      if (objectToOverwrite == null) throw new ArgumentNullException("objectToOverwrite");
      if (string.IsNullOrEmpty(json)) return;
      ReadFields(ParseObject(json), objectToOverwrite, false);
    }

    private static JsonObject ParseObject(string json) {
      JsonNode node = JsonNode.Parse(json);
      JsonObject o = node as JsonObject;
      if (o == null) throw new ArgumentException("JSON must represent an object type.");
      return o;
    }

    // ---- writing ----

    private static void WriteObject(Utf8JsonWriter w, object obj, int depth) {
      w.WriteStartObject();
      foreach (FieldInfo f in CoreSerializer.SerializedFields(obj.GetType())) {
        if (!Writable(f.FieldType)) continue;
        w.WritePropertyName(f.Name);
        WriteValue(w, f.GetValue(obj), f.FieldType, depth + 1);
      }
      w.WriteEndObject();
    }

    private static Type ElementType(Type t) {
      if (t.IsArray) return t.GetElementType();
      if (CoreSerializer.IsList(t)) return t.GetGenericArguments()[0];
      return null;
    }

    internal static bool Writable(Type t) {
      if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
      Type e = ElementType(t);
      if (e != null) return ElementType(e) == null && Writable(e);
      if (t.IsValueType) return true;
      return CoreSerializer.IsSerializableClass(t);
    }

    private static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth) {
      if (typeof(Object).IsAssignableFrom(t)) {
        Object o = v as Object;
        w.WriteStartObject();
        w.WriteNumber("instanceID", Object.IsNullLike(o) ? 0 : o.GetInstanceID());
        w.WriteEndObject();
        return;
      }
      if (t == typeof(string)) { w.WriteStringValue((string)v ?? string.Empty); return; }
      if (t == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
      if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); return; }
      if (t == typeof(float)) { WriteFloat(w, (float)v); return; }
      if (t == typeof(double)) {
        double d = (double)v;
        if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture)); else w.WriteNumberValue(d);
        return;
      }
      if (t == typeof(char)) { w.WriteNumberValue((char)v); return; }
      if (t.IsPrimitive) {
        if (t == typeof(ulong)) w.WriteNumberValue((ulong)v); else w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture));
        return;
      }
      Type e = ElementType(t);
      if (e != null) {
        w.WriteStartArray();
        if (v != null) foreach (object item in (IEnumerable)v) WriteValue(w, item, e, depth + 1);
        w.WriteEndArray();
        return;
      }
      if (depth > 10) { w.WriteStartObject(); w.WriteEndObject(); return; }
      if (v == null) v = CoreSerializer.NewInstance(t);
      WriteObject(w, v, depth);
    }

    private static void WriteFloat(Utf8JsonWriter w, float f) {
      if (float.IsNaN(f) || float.IsInfinity(f)) w.WriteStringValue(f.ToString(CultureInfo.InvariantCulture));
      else w.WriteNumberValue(f);
    }

    // ---- reading ----

    /// <summary>Sets fields from a JSON object. In asset mode an Object field may also be a resource path string and enums may be names.</summary>
    internal static void ReadFields(JsonObject json, object target, bool assetMode) {
      Dictionary<string, FieldInfo> fields = new Dictionary<string, FieldInfo>();
      foreach (FieldInfo f in CoreSerializer.SerializedFields(target.GetType())) fields[f.Name] = f;
      foreach (KeyValuePair<string, JsonNode> kv in json) {
        FieldInfo f;
        if (!fields.TryGetValue(kv.Key, out f)) continue;
        object current = f.GetValue(target);
        object value;
        if (ReadValue(kv.Value, f.FieldType, current, assetMode, out value)) f.SetValue(target, value);
      }
    }

    private static bool ReadValue(JsonNode node, Type t, object current, bool assetMode, out object value) {
      value = null;
      if (typeof(Object).IsAssignableFrom(t)) {
        if (node == null) return assetMode ? false : true;
        JsonValue jv = node as JsonValue;
        string path;
        // A JSON string for an Object field is loaded through Resources.Load whatever assetMode
        // is, so FromJsonOverwrite accepts it too; Unity's JsonUtility resolves Object fields only
        // from instanceID entries.
        if (jv != null && jv.TryGetValue<string>(out path)) {
          value = Resources.Load(path, t);
          if (value == null) Debug.LogWarning("Resource not found: " + path);
          return true;
        }
        JsonObject jo = node as JsonObject;
        if (jo != null && jo["instanceID"] != null) {
          int id = (int)jo["instanceID"].GetValue<long>();
          Object o = id == 0 ? null : (Object.FindById(id) ?? Resources.FindByInstanceId(id));
          value = (o != null && t.IsInstanceOfType(o)) ? o : null;
          return true;
        }
        return false;
      }
      if (node == null) return false;
      if (t == typeof(string)) { value = ScalarString(node); return value != null; }
      if (t.IsEnum) {
        string s = ScalarString(node);
        if (s == null) return false;
        long n;
        if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) value = Enum.ToObject(t, n);
        else value = Enum.Parse(t, s, true);
        return true;
      }
      if (t == typeof(bool)) {
        JsonValue jv = node as JsonValue;
        if (jv == null) return false;
        bool b; long n;
        if (jv.TryGetValue<bool>(out b)) { value = b; return true; }
        if (jv.TryGetValue<long>(out n)) { value = n != 0; return true; }
        string s;
        if (jv.TryGetValue<string>(out s) && bool.TryParse(s, out b)) { value = b; return true; }
        return false;
      }
      if (t.IsPrimitive) {
        string s = ScalarString(node);
        if (s == null) return false;
        if (t == typeof(float) || t == typeof(double)) {
          double d;
          if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return false;
          value = t == typeof(float) ? (object)(float)d : d;
          return true;
        }
        if (t == typeof(char)) { value = (char)long.Parse(s, CultureInfo.InvariantCulture); return true; }
        double x;
        if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out x)) return false;
        value = Convert.ChangeType(Math.Truncate(x), t, CultureInfo.InvariantCulture);
        return true;
      }
      Type e = ElementType(t);
      if (e != null) {
        JsonArray arr = node as JsonArray;
        if (arr == null) return false;
        List<object> items = new List<object>();
        foreach (JsonNode item in arr) {
          object iv;
          items.Add(ReadValue(item, e, null, assetMode, out iv) ? iv : (e.IsValueType ? Activator.CreateInstance(e) : null));
        }
        if (t.IsArray) {
          Array a = Array.CreateInstance(e, items.Count);
          for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
          value = a;
        } else {
          IList l = (IList)Activator.CreateInstance(t);
          foreach (object item in items) l.Add(item);
          value = l;
        }
        return true;
      }
      JsonObject obj = node as JsonObject;
      if (obj == null) return false;
      if (!t.IsValueType && !CoreSerializer.IsSerializableClass(t)) return false;
      object target = current ?? CoreSerializer.NewInstance(t);
      ReadFields(obj, target, assetMode);
      value = target;
      return true;
    }

    private static string ScalarString(JsonNode node) {
      JsonValue jv = node as JsonValue;
      if (jv == null) return null;
      JsonElement el = jv.GetValue<JsonElement>();
      switch (el.ValueKind) {
        case JsonValueKind.String: return el.GetString();
        case JsonValueKind.Number: return el.GetRawText();
        case JsonValueKind.True: return "1";
        case JsonValueKind.False: return "0";
        default: return null;
      }
    }
  }
}
