// Stand-in for UnityEngine.Light (Unity engine): a value holder for intensity.
using System;

namespace UnityEngine {
  public class Light : Behaviour {
    [SerializeField] private float m_Intensity = 1f;

    public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
  }
}
