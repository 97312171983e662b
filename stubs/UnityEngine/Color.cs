// Stand-in for UnityEngine.Color (Unity engine): RGBA colour with Unity's named constants and operators.
using System;
using System.Globalization;

namespace UnityEngine {
  [Serializable]
  public struct Color : IEquatable<Color> {
    public float r;
    public float g;
    public float b;
    public float a;

    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

    /// <summary>
    /// Only six named colours are defined here, while Unity's Color also has black, yellow, cyan,
    /// magenta and grey, and a three-argument constructor that sets alpha to 1.
    /// </summary>
    public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
    public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
    public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
    public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
    public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
    public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

    /// <summary>Approximate equality, as in Unity (compared as Vector4s).</summary>
    public static bool operator ==(Color lhs, Color rhs) { return (Vector4)lhs == (Vector4)rhs; }
    public static bool operator !=(Color lhs, Color rhs) { return !(lhs == rhs); }

    public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }

    public override bool Equals(object other) { return other is Color && Equals((Color)other); }
    public bool Equals(Color other) { return r == other.r && g == other.g && b == other.b && a == other.a; }
    public override int GetHashCode() { return ((Vector4)this).GetHashCode(); }
    public override string ToString() {
      CultureInfo c = CultureInfo.InvariantCulture;
      return "RGBA(" + r.ToString("F3", c) + ", " + g.ToString("F3", c) + ", " + b.ToString("F3", c) + ", " + a.ToString("F3", c) + ")";
    }
  }
}
