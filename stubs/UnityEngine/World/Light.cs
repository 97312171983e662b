// Stand-in for UnityEngine.Light (Unity engine): a value holder for intensity, colour and range.
using System;

namespace UnityEngine {
  public class Light : Behaviour {
    [SerializeField] private float m_Intensity = 1f;
    [SerializeField] private Color m_Color = Color.white;
    [SerializeField] private float m_Range = 10f;

    public float intensity { get { return m_Intensity; } set { m_Intensity = value; } }
    public Color color { get { return m_Color; } set { m_Color = value; } }
    public float range { get { return m_Range; } set { m_Range = value; } }
  }
}
