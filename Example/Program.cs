// The host's entry point: registers the scenes, loads the menu and passes the player's commands in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public static class Program {
  public static void Main(string[] args) {
    Host.Start(args.Length > 0 ? args[0] : null);
    Console.WriteLine("Ready. Commands: show [object], click <object>, call <object> <method> [argument], wait <seconds>, axis <name> <value>, quit");
    string line;
    while ((line = Console.ReadLine()) != null) {
      if (line.Trim() == "quit") {
        break;
      }
      string output = Host.Execute(line);
      if (output.Length > 0) {
        Console.Write(output.EndsWith("\n") ? output : output + "\n");
      }
    }
  }
}

/// <summary>Unity's part: the scenes in the build, the frame loop and the player's input.</summary>
public static class Host {
  /// <summary>Seconds of frames run after each command, so scene loads and coroutines happen.</summary>
  public const float FramesAfterCommand = 0.1f;

  /// <summary>Registers the menu (build index 0), one battle scene per mission level and the Samples
  /// scene after them; loads the named scene (default the menu).</summary>
  public static void Start(string scene = null) {
    SceneManager.RegisterScene("Menu", 0, MenuScene.Build);
    int index = 1;
    HashSet<string> levels = new HashSet<string>();
    foreach (Mission mission in Kit.Assets<Mission>("Missions")) {
      string levelName = mission.LevelName;
      if (string.IsNullOrEmpty(levelName) || !levels.Add(levelName)) {
        continue;
      }
      SceneManager.RegisterScene(levelName, index++, () => BattleScene.Build(levelName));
    }
    SceneManager.RegisterScene("Samples", index, SamplesScene.Build);
    SceneManager.LoadScene(scene ?? "Menu");
    Engine.Run(0.2f);
  }

  /// <summary>Runs one command line and returns what it prints. Errors come back as a short message.</summary>
  public static string Execute(string commandLine) {
    string[] parts = (commandLine ?? string.Empty).Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
    if (parts.Length == 0) {
      return string.Empty;
    }
    try {
      string result;
      switch (parts[0].ToLowerInvariant()) {
        case "show":
          return Show(parts.Length > 1 ? parts[1] : null);
        case "click":
          result = Click(Arg(parts, 1, "click <object>"));
          break;
        case "call":
          result = Call(Arg(parts, 1, "call <object> <method> [argument]"), Arg(parts, 2, "call <object> <method> [argument]"),
            parts.Length > 3 ? string.Join(" ", parts.Skip(3)) : null);
          break;
        case "wait":
          float seconds;
          if (!float.TryParse(Arg(parts, 1, "wait <seconds>"), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0) {
            return "error: wait needs a number of seconds";
          }
          Engine.Run(seconds);
          return "waited " + seconds.ToString(CultureInfo.InvariantCulture) + " s";
        case "axis":
          float value = float.Parse(Arg(parts, 2, "axis <name> <value>"), CultureInfo.InvariantCulture);
          Input.SetAxis(parts[1], value);
          result = "axis " + parts[1] + " = " + value.ToString(CultureInfo.InvariantCulture);
          break;
        case "quit":
          return string.Empty;
        default:
          return "error: unknown command '" + parts[0] + "' (show, click, call, wait, axis, quit)";
      }
      Engine.Run(FramesAfterCommand);
      return result;
    }
    catch (Exception e) {
      Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
      return "error: " + inner.GetType().Name + ": " + inner.Message;
    }
  }

  private static string Arg(string[] parts, int i, string usage) {
    if (parts.Length <= i) {
      throw new ArgumentException("usage: " + usage);
    }
    return parts[i];
  }

  /// <summary>The active root objects of the loaded scene(s), kept ones included, in creation order
  /// (with inactiveToo, the inactive roots as well).</summary>
  public static List<GameObject> Roots(bool inactiveToo = false) {
    return Resources.FindObjectsOfTypeAll<GameObject>()
      .Where(go => go != null && go.transform.parent == null && (go.activeInHierarchy || inactiveToo))
      .ToList();
  }

  /// <summary>An active object by name (first match, depth first from the roots; "name#2" is the
  /// second match) or by path "a/b/c" (each step may carry #n as well). With inactiveToo (a button's
  /// bound method may target a hidden panel) inactive objects are found too.</summary>
  public static GameObject Find(string nameOrPath, bool inactiveToo = false) {
    List<GameObject> scope = Roots(inactiveToo);
    GameObject found = null;
    bool first = true;
    foreach (string step in nameOrPath.Split('/')) {
      string name = step;
      int nth = 1;
      int hash = step.LastIndexOf('#');
      if (hash > 0 && int.TryParse(step.Substring(hash + 1), out nth)) {
        name = step.Substring(0, hash);
      }
      else {
        nth = 1;
      }
      List<GameObject> matches = new List<GameObject>();
      foreach (GameObject go in scope) {
        if (first) {
          FindIn(go.transform, name, matches, inactiveToo);
        }
        else if (go.name == name && (go.activeInHierarchy || inactiveToo)) {
          matches.Add(go);
        }
      }
      found = nth >= 1 && nth <= matches.Count ? matches[nth - 1] : null;
      if (found == null) {
        break;
      }
      scope = new List<GameObject>();
      foreach (Transform child in found.transform) {
        scope.Add(child.gameObject);
      }
      first = false;
    }
    if (found == null) {
      throw new ArgumentException("no " + (inactiveToo ? "" : "active ") + "object '" + nameOrPath + "'");
    }
    return found;
  }

  private static void FindIn(Transform t, string name, List<GameObject> matches, bool inactiveToo) {
    if (!t.gameObject.activeInHierarchy && !inactiveToo) {
      return;
    }
    if (t.gameObject.name == name) {
      matches.Add(t.gameObject);
    }
    foreach (Transform child in t) {
      FindIn(child, name, matches, inactiveToo);
    }
  }

  private static string Show(string name) {
    StringBuilder sb = new StringBuilder();
    if (name == null) {
      foreach (GameObject root in Roots()) {
        Describe(root.transform, 0, sb);
      }
    }
    else {
      Describe(Find(name).transform, 0, sb);
    }
    return sb.ToString();
  }

  private static void Describe(Transform t, int depth, StringBuilder sb) {
    if (!t.gameObject.activeInHierarchy) {
      return;
    }
    sb.Append(new string(' ', depth * 2)).Append(t.gameObject.name);
    UILabel label = t.GetComponent<UILabel>();
    if (label != null && !string.IsNullOrEmpty(label.text)) {
      sb.Append(": \"").Append(label.text.Replace("\n", "\\n")).Append('"');
    }
    UISprite sprite = t.GetComponent<UISprite>();
    if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) {
      sb.Append(" [").Append(sprite.spriteName).Append(']');
    }
    sb.Append('\n');
    foreach (Transform child in t) {
      Describe(child, depth + 1, sb);
    }
  }

  private static string Click(string name) {
    GameObject go = Find(name);
    go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    return "clicked " + go.name;
  }

  /// <summary>Calls a public method of one of the object's components (what a button can be bound to), with one
  /// optional argument parsed to the parameter's type (string, number, bool, enum, or an asset by path).</summary>
  private static string Call(string name, string method, string argument) {
    GameObject go = Find(name, true);
    int count = argument == null ? 0 : 1;
    foreach (Component c in go.GetComponents<Component>()) {
      if (c == null) {
        continue;
      }
      MethodInfo m = c.GetType()
        .GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
        .Where(x => x.Name == method && !x.IsGenericMethod)
        .FirstOrDefault(x => x.GetParameters().Length == count
                             || (count == 0 && x.GetParameters().Length == 1 && x.GetParameters()[0].IsOptional));
      if (m == null) {
        continue;
      }
      object[] args = m.GetParameters().Length == 0 ? new object[0]
        : new[] { count == 0 ? m.GetParameters()[0].DefaultValue : Parse(argument, m.GetParameters()[0].ParameterType) };
      object result = m.Invoke(c, args);
      return "called " + c.GetType().Name + "." + method + (result != null ? " -> " + result : string.Empty);
    }
    throw new ArgumentException("no method " + method + " with " + count + " argument(s) on '" + name + "'");
  }

  private static object Parse(string s, Type type) {
    if (type == typeof(string)) return s;
    if (type == typeof(int)) return int.Parse(s, CultureInfo.InvariantCulture);
    if (type == typeof(float)) return float.Parse(s, CultureInfo.InvariantCulture);
    if (type == typeof(double)) return double.Parse(s, CultureInfo.InvariantCulture);
    if (type == typeof(bool)) return bool.Parse(s);
    if (type.IsEnum) return Enum.Parse(type, s, true);
    if (typeof(Object).IsAssignableFrom(type)) {
      Object asset = Resources.Load(s, type);
      if (asset == null) throw new ArgumentException("no asset '" + s + "' of type " + type.Name);
      return asset;
    }
    throw new ArgumentException("cannot pass '" + s + "' as " + type.Name);
  }
}
