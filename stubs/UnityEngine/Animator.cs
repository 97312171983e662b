// Stand-in for UnityEngine.Animator (Unity engine): keeps its parameters (triggers, bools, floats); there is no
// animation to run.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  public class Animator : Behaviour {
    readonly Dictionary<string, float> floats = new Dictionary<string, float>();
    readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

    /// <summary>Triggers are kept as bools that stay set until reset (no transition consumes them here).</summary>
    public void SetTrigger(string name) { bools[name] = true; }

    public bool GetBool(string name) {
      bool b;
      return bools.TryGetValue(name, out b) && b;
    }

    public void SetFloat(string name, float value) { floats[name] = value; }
    public float GetFloat(string name) {
      float f;
      return floats.TryGetValue(name, out f) ? f : 0f;
    }

    public void Play(string stateName) { Play(stateName, -1, 0f); }
    public void Play(string stateName, int layer, float normalizedTime) { }
  }
}
