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

    /// <summary>Starts the named method (returning IEnumerator) as a coroutine.</summary>
    public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

    public Coroutine StartCoroutine(string methodName, object value) {
      object r = CoreMessages.Invoke(this, methodName, value);
      IEnumerator e = r as IEnumerator;
      if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
      Coroutine c = StartCoroutine(e);
      if (c != null) c.methodName = methodName;
      return c;
    }

    public void StopCoroutine(IEnumerator routine) { CoreCoroutines.Stop(this, routine); }
    public void StopCoroutine(Coroutine routine) { CoreCoroutines.Stop(routine); }
    public void StopCoroutine(string methodName) { CoreCoroutines.Stop(this, methodName); }
    public void StopAllCoroutines() { CoreCoroutines.StopAll(this); }

    /// <summary>Calls the named method (any accessibility) after time seconds of scaled time.</summary>
    public void Invoke(string methodName, float time) { CoreInvokes.Add(this, methodName, time, -1f); }
    public void InvokeRepeating(string methodName, float time, float repeatRate) { CoreInvokes.Add(this, methodName, time, repeatRate); }
    public void CancelInvoke() { CoreInvokes.CancelAll(this); }
    public void CancelInvoke(string methodName) { CoreInvokes.Cancel(this, methodName); }
    public bool IsInvoking() { return CoreInvokes.IsInvoking(this, null); }
    public bool IsInvoking(string methodName) { return CoreInvokes.IsInvoking(this, methodName); }

    public static void print(object message) { Debug.Log(message); }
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

    public static ScriptableObject CreateInstance(string className) {
      Type t = CoreTypes.Find(className);
      return t == null ? null : CreateInstance(t);
    }
  }

  /// <summary>A text or binary file asset.</summary>
  public class TextAsset : Object {
    private readonly string content;
    private readonly byte[] data;

    public TextAsset() : this(string.Empty) { }

    public TextAsset(string text) {
      content = text ?? string.Empty;
      data = System.Text.Encoding.UTF8.GetBytes(content);
    }

    internal TextAsset(string text, byte[] bytes) {
      content = text;
      data = bytes;
    }

    public string text { get { return content; } }
    public byte[] bytes { get { return data; } }
    public override string ToString() { return content; }
  }
}
