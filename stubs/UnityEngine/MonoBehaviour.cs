// Stand-in for UnityEngine.MonoBehaviour (Unity engine): coroutines, Invoke, print.
using System;
using System.Collections;

namespace UnityEngine {
  /// <summary>Base of the game's scripts. Messages (Awake, Update, ...) are found by name, so none is declared here.</summary>
  public class MonoBehaviour : Behaviour {
    public MonoBehaviour() { }

    /// <summary>Runs the enumerator at once up to its first yield; the engine resumes it later.</summary>
    public Coroutine StartCoroutine(IEnumerator routine) {
      if (routine == null) return null;
      if (destroyed || !gameObject.activeInHierarchy) {
        Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
        return null;
      }
      return CoreCoroutines.Start(this, routine);
    }

    public void StopCoroutine(IEnumerator routine) { CoreCoroutines.Stop(this, routine); }
    public void StopAllCoroutines() { CoreCoroutines.StopAll(this); }

    /// <summary>Calls the named method (any accessibility) after time seconds of scaled time.</summary>
    public void Invoke(string methodName, float time) { CoreInvokes.Add(this, methodName, time); }
  }

  /// <summary>An asset that holds data; created with CreateInstance or loaded by Resources.</summary>
  public class ScriptableObject : Object {
    public ScriptableObject() { native = false; }

    public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

    public static ScriptableObject CreateInstance(Type type) {
      ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
      so.native = true;
      CoreMessages.Call(so, "Awake");
      CoreMessages.Call(so, "OnEnable");
      return so;
    }
  }

  /// <summary>A text or binary file asset.</summary>
  public class TextAsset : Object {
    private readonly string content;

    internal TextAsset(string text) {
      content = text;
    }

    public string text { get { return content; } }
    public override string ToString() { return content; }
  }
}
