// Stand-in for UnityEngine.ParticleSystem (Unity engine): knows whether it plays (Play/Stop, play on awake,
// looping or a duration on scaled time) and its modules' settings; `shape` writes through to the system.
using System;

namespace UnityEngine {
  public class ParticleSystem : Component {
    [SerializeField] private bool m_PlayOnAwake = true;
    [SerializeField] private bool m_Looping = true;
    [SerializeField] private float m_Duration = 5f;
    [SerializeField] private MeshRenderer m_ShapeMeshRenderer;

    // Play state: not yet touched (follows play on awake), playing or stopped.
    private bool touched;
    private bool playing;
    private float startTime;

    /// <summary>Emitting: played (or play on awake), not stopped, on an active object, and looping or
    /// within its duration.</summary>
    public bool isPlaying {
      get {
        if (!gameObject.activeInHierarchy) return false;
        if (!touched) return m_PlayOnAwake;
        if (!playing) return false;
        return m_Looping || Time.time - startTime < m_Duration;
      }
    }

    public void Play() { Play(true); }
    public void Play(bool withChildren) {
      if (!isPlaying) {
        startTime = Time.time;
      }
      touched = true;
      playing = true;
      if (withChildren) ForChildren(ps => ps.Play(false));
    }

    public void Stop() { Stop(true); }
    public void Stop(bool withChildren) {
      touched = true;
      playing = false;
      if (withChildren) ForChildren(ps => ps.Stop(false));
    }

    void ForChildren(Action<ParticleSystem> action) {
      foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) {
        if (!ReferenceEquals(ps, this)) action(ps);
      }
    }

    public MainModule main { get { return new MainModule(this); } }
    public ShapeModule shape { get { return new ShapeModule(this); } }

    /// <summary>Main settings; a struct that writes through to its particle system.</summary>
    public struct MainModule {
      readonly ParticleSystem ps;
      internal MainModule(ParticleSystem ps) { this.ps = ps; }

      public bool playOnAwake { get { return ps.m_PlayOnAwake; } set { ps.m_PlayOnAwake = value; } }
    }

    /// <summary>Emission shape; a struct that writes through to its particle system.</summary>
    public struct ShapeModule {
      readonly ParticleSystem ps;
      internal ShapeModule(ParticleSystem ps) { this.ps = ps; }

      public MeshRenderer meshRenderer { get { return ps.m_ShapeMeshRenderer; } set { ps.m_ShapeMeshRenderer = value; } }
    }
  }
}
