// Stand-in for UnityEngine.Animator (Unity engine): keeps its parameters (triggers, bools, floats, ints), speed and
// the state last played; there is no animation to run.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  public class Animator : Behaviour {
    [SerializeField] private float m_Speed = 1f;
    readonly Dictionary<string, float> floats = new Dictionary<string, float>();
    readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
    readonly Dictionary<string, int> ints = new Dictionary<string, int>();
    string state = "";

    public float speed { get { return m_Speed; } set { m_Speed = value; } }

    /// <summary>Triggers are kept as bools that stay set until reset (no transition consumes them here).</summary>
    public void SetTrigger(string name) { bools[name] = true; }
    public void ResetTrigger(string name) { bools[name] = false; }

    public void SetBool(string name, bool value) { bools[name] = value; }
    public bool GetBool(string name) {
      bool b;
      return bools.TryGetValue(name, out b) && b;
    }

    public void SetFloat(string name, float value) { floats[name] = value; }
    public float GetFloat(string name) {
      float f;
      return floats.TryGetValue(name, out f) ? f : 0f;
    }

    public void SetInteger(string name, int value) { ints[name] = value; }
    public int GetInteger(string name) {
      int i;
      return ints.TryGetValue(name, out i) ? i : 0;
    }

    public void Play(string stateName) { Play(stateName, -1, 0f); }
    public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
    public void Play(string stateName, int layer, float normalizedTime) { state = stateName ?? ""; }

    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state); }
  }

  /// <summary>The state an Animator is in (the one last played).</summary>
  public struct AnimatorStateInfo {
    readonly string name;
    internal AnimatorStateInfo(string name) { this.name = name; }

    public bool IsName(string name) { return this.name == name; }
  }
}
