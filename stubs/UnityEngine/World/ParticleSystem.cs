// Stand-in for UnityEngine.ParticleSystem (Unity engine): knows whether it plays (Play/Stop/Pause/Clear, play on awake,
// looping or a duration on scaled time) and its modules' settings; `shape` writes through to the system.
using System;

namespace UnityEngine {
  public class ParticleSystem : Component {
    [SerializeField] private bool m_PlayOnAwake = true;
    [SerializeField] private bool m_Looping = true;
    [SerializeField] private float m_Duration = 5f;
    [SerializeField] private float m_StartLifetime = 5f;
    [SerializeField] private float m_SimulationSpeed = 1f;
    [SerializeField] private bool m_ShapeEnabled = true;
    [SerializeField] private MeshRenderer m_ShapeMeshRenderer;
    [SerializeField] private bool m_EmissionEnabled = true;

    // Play state: not yet touched (follows play on awake), playing, paused or stopped.
    private bool touched;
    private bool playing;
    private bool paused;
    private float startTime;
    private int particles;

    /// <summary>Emitting: played (or play on awake), not stopped or paused, on an active object, and looping or
    /// within its duration.</summary>
    public bool isPlaying {
      get {
        if (!gameObject.activeInHierarchy || paused) return false;
        if (!touched) return m_PlayOnAwake;
        if (!playing) return false;
        return m_Looping || Time.time - startTime < m_Duration;
      }
    }
    public bool isPaused { get { return paused; } }
    public bool isStopped { get { return !isPlaying && !paused; } }
    public bool isEmitting { get { return isPlaying && m_EmissionEnabled; } }
    /// <summary>Particles added with Emit and not yet cleared.</summary>
    public int particleCount { get { return particles; } }

    public void Play() { Play(true); }
    public void Play(bool withChildren) {
      if (paused) {
        paused = false;
      } else if (!isPlaying) {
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
      paused = false;
      if (withChildren) ForChildren(ps => ps.Stop(false));
    }

    public void Pause() { Pause(true); }
    public void Pause(bool withChildren) {
      if (isPlaying) paused = true;
      if (withChildren) ForChildren(ps => ps.Pause(false));
    }

    /// <summary>Removes the live particles; the play state stays.</summary>
    public void Clear() { Clear(true); }
    public void Clear(bool withChildren) {
      particles = 0;
      if (withChildren) ForChildren(ps => ps.Clear(false));
    }

    public void Emit(int count) { particles += Math.Max(0, count); }

    void ForChildren(Action<ParticleSystem> action) {
      foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) {
        if (!ReferenceEquals(ps, this)) action(ps);
      }
    }

    public MainModule main { get { return new MainModule(this); } }
    public ShapeModule shape { get { return new ShapeModule(this); } }
    public EmissionModule emission { get { return new EmissionModule(this); } }

    /// <summary>Main settings; a struct that writes through to its particle system.</summary>
    public struct MainModule {
      readonly ParticleSystem ps;
      internal MainModule(ParticleSystem ps) { this.ps = ps; }

      public float duration { get { return ps.m_Duration; } set { ps.m_Duration = value; } }
      public bool loop { get { return ps.m_Looping; } set { ps.m_Looping = value; } }
      public bool playOnAwake { get { return ps.m_PlayOnAwake; } set { ps.m_PlayOnAwake = value; } }
      public float startLifetime { get { return ps.m_StartLifetime; } set { ps.m_StartLifetime = value; } }
      public float simulationSpeed { get { return ps.m_SimulationSpeed; } set { ps.m_SimulationSpeed = value; } }
    }

    /// <summary>Emission shape; a struct that writes through to its particle system.</summary>
    public struct ShapeModule {
      readonly ParticleSystem ps;
      internal ShapeModule(ParticleSystem ps) { this.ps = ps; }

      public bool enabled { get { return ps.m_ShapeEnabled; } set { ps.m_ShapeEnabled = value; } }
      public MeshRenderer meshRenderer { get { return ps.m_ShapeMeshRenderer; } set { ps.m_ShapeMeshRenderer = value; } }
    }

    /// <summary>Emission settings; a struct that writes through to its particle system.</summary>
    public struct EmissionModule {
      readonly ParticleSystem ps;
      internal EmissionModule(ParticleSystem ps) { this.ps = ps; }

      public bool enabled { get { return ps.m_EmissionEnabled; } set { ps.m_EmissionEnabled = value; } }
    }
  }
}
