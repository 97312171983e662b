// Stand-in for UnityEngine.Material and UnityEngine.Shader (Unity engine): a material as a holder of its shader,
// colour, named colours and keywords.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  public class Shader : Object {
    static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

    static Shader() {
      Engine.Resetting += () => shaders.Clear();
    }

    /// <summary>The shader of that name (one object per name).</summary>
    public static Shader Find(string name) {
      Shader s;
      if (!shaders.TryGetValue(name, out s) || s == null) {
        s = new Shader();
        s.name = name;
        shaders[name] = s;
      }
      return s;
    }
  }

  public class Material : Object {
    [SerializeField] private Shader m_Shader;
    readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
    readonly HashSet<string> keywords = new HashSet<string>();

    public Material(Shader shader) {
      m_Shader = shader;
      name = shader != null ? shader.name : "";
      colors["_Color"] = Color.white;
    }

    /// <summary>A copy of another material (what Renderer.material makes).</summary>
    public Material(Material source) {
      name = source.name;
      CopyPropertiesFromMaterial(source);
    }

    public Color color {
      get { return GetColor("_Color"); }
      set { SetColor("_Color", value); }
    }

    public void SetColor(string name, Color value) { colors[name] = value; }
    public Color GetColor(string name) {
      Color c;
      return colors.TryGetValue(name, out c) ? c : new Color(0f, 0f, 0f, 0f);
    }

    public void EnableKeyword(string keyword) { keywords.Add(keyword); }

    public void CopyPropertiesFromMaterial(Material source) {
      m_Shader = source.m_Shader;
      colors.Clear();
      foreach (KeyValuePair<string, Color> kv in source.colors) colors[kv.Key] = kv.Value;
      keywords.Clear();
      foreach (string k in source.keywords) keywords.Add(k);
    }
  }
}
