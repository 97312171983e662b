// Stand-in for UnityEngine.Vector2 (Unity engine): a 2D vector with Unity's approximate ==, statics and operators.
using System;
using System.Globalization;

namespace UnityEngine {
  [Serializable]
  public struct Vector2 : IEquatable<Vector2> {
    public const float kEpsilon = 0.00001f;
    public float x;
    public float y;

    public Vector2(float x, float y) { this.x = x; this.y = y; }

    public float sqrMagnitude { get { return x * x + y * y; } }

    /// <summary>
    /// Unity's Vector2 also has +, /, unary minus and Vector3 conversions; this stub has only these
    /// two operators.
    /// </summary>
    public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
    public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
    public static bool operator ==(Vector2 lhs, Vector2 rhs) { return (lhs - rhs).sqrMagnitude < kEpsilon * kEpsilon; }
    public static bool operator !=(Vector2 lhs, Vector2 rhs) { return !(lhs == rhs); }

    public override bool Equals(object other) { return other is Vector2 && Equals((Vector2)other); }
    public bool Equals(Vector2 other) { return x == other.x && y == other.y; }
    public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
    public override string ToString() {
      CultureInfo c = CultureInfo.InvariantCulture;
      return "(" + x.ToString("F2", c) + ", " + y.ToString("F2", c) + ")";
    }
  }
}
