// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are builders the host registers by name and build index.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {
  /// <summary>A loaded scene: its name and build index.</summary>
  public struct Scene {
    private readonly string sceneName;
    private readonly int index;

    internal Scene(string name, int buildIndex) { sceneName = name; index = buildIndex; }

    public string name { get { return sceneName; } }
    public int buildIndex { get { return index; } }
    public bool IsValid() { return sceneName != null; }

    public static bool operator ==(Scene a, Scene b) { return a.sceneName == b.sceneName && a.index == b.index; }
    public static bool operator !=(Scene a, Scene b) { return !(a == b); }
    public override bool Equals(object o) { return o is Scene && (Scene)o == this; }
    public override int GetHashCode() { return index; }
  }

  /// <summary>
  /// Loading a scene destroys every object not kept by DontDestroyOnLoad, then runs the scene's builder.
  /// LoadScene called from inside a message or frame is performed at the end of the frame (or the start of the next one).
  /// </summary>
  public static class SceneManager {
    private class Entry { public string name; public int index; public Action build; }
    private static readonly List<Entry> scenes = new List<Entry>();
    private static Scene active = new Scene(null, -1);
    private static Entry pending;
    private static readonly List<KeyValuePair<AsyncOperation, Entry>> asyncOps = new List<KeyValuePair<AsyncOperation, Entry>>();

    /// <summary>Stand-in only: the builder that creates a scene's objects.</summary>
    public static void RegisterScene(string name, int buildIndex, Action build) {
      scenes.RemoveAll(e => e.name == name && e.index == buildIndex);
      scenes.Add(new Entry { name = name, index = buildIndex, build = build });
    }

    public static Scene GetActiveScene() { return active; }

    private static Entry FindEntry(string name) {
      foreach (Entry e in scenes) if (e.name == name) return e;
      Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
      return null;
    }

    private static Entry FindEntry(int index) {
      foreach (Entry e in scenes) if (e.index == index) return e;
      Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings");
      return null;
    }

    public static void LoadScene(string sceneName) { Request(FindEntry(sceneName)); }
    public static void LoadScene(int sceneBuildIndex) { Request(FindEntry(sceneBuildIndex)); }

    public static AsyncOperation LoadSceneAsync(string sceneName) { return Async(FindEntry(sceneName)); }
    public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Async(FindEntry(sceneBuildIndex)); }

    private static void Request(Entry e) {
      if (e == null) return;
      if (Engine.inFrame || CoreMessages.depth > 0) pending = e; else Perform(e);
    }

    private static AsyncOperation Async(Entry e) {
      AsyncOperation op = new AsyncOperation();
      if (e == null) { op.Finish(); return op; }
      asyncOps.Add(new KeyValuePair<AsyncOperation, Entry>(op, e));
      return op;
    }

    /// <summary>Called by the engine at the start and end of each frame.</summary>
    internal static void ProcessPending() {
      if (!Engine.inEndOfFrame) {
        foreach (KeyValuePair<AsyncOperation, Entry> p in asyncOps.ToArray()) {
          if (p.Key.allowSceneActivation) {
            asyncOps.Remove(p);
            pending = null;
            Perform(p.Value);
            p.Key.Finish();
          } else {
            p.Key.progressValue = 0.9f;
          }
        }
      }
      if (pending != null) {
        Entry e = pending;
        pending = null;
        Perform(e);
      }
    }

    private static void Perform(Entry e) {
      foreach (Object o in Object.all.ToArray()) {
        GameObject go = o as GameObject;
        if (ReferenceEquals(go, null) || go.destroyed || go.isAsset || go.dontDestroyOnLoad) continue;
        if (!ReferenceEquals(go.transform.parent, null)) continue;
        Object.DestroyNow(go);
      }
      active = new Scene(e.name, e.index);
      if (e.build != null) e.build();
    }

    internal static void ResetState() {
      pending = null;
      asyncOps.Clear();
      active = new Scene(null, -1);
    }
  }
}
