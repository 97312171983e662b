// Stand-in for UnityEngine.Debug (Unity engine): log lines go to standard error.
using System;

namespace UnityEngine {
  /// <summary>Writes one line per message to standard error with a [Log], [Warning] or [Error] prefix.</summary>
  public static class Debug {
    private static void Write(string prefix, object message) {
      Console.Error.WriteLine(prefix + " " + (message == null ? "Null" : message.ToString()));
    }

    public static void Log(object message) { Write("[Log]", message); }
    public static void LogWarning(object message) { Write("[Warning]", message); }
    public static void LogError(object message) { Write("[Error]", message); }
    public static void LogException(Exception exception) { Write("[Error]", exception); }
    public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
  }

  /// <summary>Application state: the stand-in is always playing.</summary>
  public static class Application {
    public static bool isPlaying { get { return true; } }
  }

  /// <summary>The screen: a fixed size the host may change, and the sleep timeout (-1 = never sleep).</summary>
  public static class Screen {
    public static int width { get; set; } = 1280;
    public static int height { get; set; } = 720;
    public static int sleepTimeout { get; set; } = -2;
  }

  /// <summary>Player input as plain values the host sets.</summary>
  public static class Input {
    private static readonly System.Collections.Generic.Dictionary<string, float> axes = new System.Collections.Generic.Dictionary<string, float>();

    /// <summary>The value the host set for the axis ("Horizontal", "Vertical"), 0 otherwise.</summary>
    public static float GetAxis(string axisName) {
      float v;
      return axes.TryGetValue(axisName, out v) ? v : 0f;
    }

    /// <summary>Stand-in only: sets an axis value.</summary>
    public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

    public static Vector3 mousePosition { get; set; }

    internal static void Clear() { axes.Clear(); mousePosition = new Vector3(0f, 0f, 0f); }
  }

  /// <summary>Flags that hide objects or keep them out of saving.</summary>
  [Flags]
  public enum HideFlags {
    None = 0, HideAndDontSave = 61
  }

  /// <summary>Whether SendMessage reports a missing receiver.</summary>
  public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
