// Stand-in for UnityEngine.Quaternion (Unity engine): rotations with Unity's Euler order (Z, then X, then Y).
using System;
using System.Globalization;

namespace UnityEngine {
  [Serializable]
  public struct Quaternion : IEquatable<Quaternion> {
    public const float kEpsilon = 0.000001f;
    public float x;
    public float y;
    public float z;
    public float w;

    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

    public Quaternion normalized {
      get {
        float mag = (float)Math.Sqrt(Dot(this, this));
        if (mag < Mathf.Epsilon) return identity;
        return new Quaternion(x / mag, y / mag, z / mag, w / mag);
      }
    }

    /// <summary>Euler angles in degrees, each in [0, 360).</summary>
    public Vector3 eulerAngles {
      get { return ToEuler(this); }
      set { this = Euler(value); }
    }

    public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

    public static Quaternion AngleAxis(float angle, Vector3 axis) {
      Vector3 n = axis.normalized;
      if (n.sqrMagnitude < Mathf.Epsilon) return identity;
      double half = angle * Mathf.Deg2Rad * 0.5;
      float s = (float)Math.Sin(half);
      return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
    }

    public static Quaternion Euler(float x, float y, float z) {
      return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    }
    public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

    public static Quaternion Inverse(Quaternion q) {
      float n = Dot(q, q);
      if (n < Mathf.Epsilon) return identity;
      return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
    }

    public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
    /// <summary>Rotation whose forward is the given direction and whose up is as close to upwards as possible;
    /// a zero direction gives identity (Unity logs and returns identity as well).</summary>
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) {
      Vector3 f = forward.normalized;
      if (f.sqrMagnitude < Mathf.Epsilon) return identity;
      Vector3 r = Vector3.Cross(upwards, f);
      if (r.sqrMagnitude < 1e-10f) {
        r = Vector3.Cross(Math.Abs(f.y) < 0.99f ? Vector3.up : Vector3.forward, f);
      }
      r = r.normalized;
      Vector3 u = Vector3.Cross(f, r);
      return FromBasis(r, u, f);
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }
    public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t) {
      a = a.normalized;
      b = b.normalized;
      float cos = Dot(a, b);
      if (cos < 0f) {
        b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
        cos = -cos;
      }
      if (cos > 0.9995f) return LerpUnclamped(a, b, t);
      double theta = Math.Acos(cos);
      double sin = Math.Sin(theta);
      float wa = (float)(Math.Sin((1 - t) * theta) / sin);
      float wb = (float)(Math.Sin(t * theta) / sin);
      return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
    }
    public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t) {
      if (Dot(a, b) < 0f) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
      return new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t).normalized;
    }

    public static Quaternion operator *(Quaternion lhs, Quaternion rhs) {
      return new Quaternion(
        lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
        lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
        lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
        lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
    }

    /// <summary>Rotates a point.</summary>
    public static Vector3 operator *(Quaternion q, Vector3 v) {
      float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
      float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
      float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
      float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
      return new Vector3(
        (1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
        (xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
        (xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
    }

    public static bool operator ==(Quaternion lhs, Quaternion rhs) { return Dot(lhs, rhs) > 1f - kEpsilon; }
    public static bool operator !=(Quaternion lhs, Quaternion rhs) { return !(lhs == rhs); }

    public override bool Equals(object other) { return other is Quaternion && Equals((Quaternion)other); }
    public bool Equals(Quaternion other) { return x == other.x && y == other.y && z == other.z && w == other.w; }
    public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
    public override string ToString() {
      CultureInfo c = CultureInfo.InvariantCulture;
      return "(" + x.ToString("F5", c) + ", " + y.ToString("F5", c) + ", " + z.ToString("F5", c) + ", " + w.ToString("F5", c) + ")";
    }

    /// <summary>Rotation from the columns of an orthonormal basis (right, up, forward).</summary>
    internal static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f) {
      float m00 = r.x, m01 = u.x, m02 = f.x;
      float m10 = r.y, m11 = u.y, m12 = f.y;
      float m20 = r.z, m21 = u.z, m22 = f.z;
      float trace = m00 + m11 + m22;
      Quaternion q;
      if (trace > 0f) {
        float s = (float)Math.Sqrt(trace + 1f) * 2f;
        q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
      } else if (m00 > m11 && m00 > m22) {
        float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
        q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
      } else if (m11 > m22) {
        float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
        q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
      } else {
        float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
        q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
      }
      return q.normalized;
    }

    static Vector3 ToEuler(Quaternion q) {
      q = q.normalized;
      float m12 = 2f * (q.y * q.z - q.w * q.x);
      float sx = Mathf.Clamp(-m12, -1f, 1f);
      float ex = (float)Math.Asin(sx);
      float ey, ez;
      if (Math.Abs(sx) < 0.99999f) {
        float m02 = 2f * (q.x * q.z + q.w * q.y);
        float m22 = 1f - 2f * (q.x * q.x + q.y * q.y);
        float m10 = 2f * (q.x * q.y + q.w * q.z);
        float m11 = 1f - 2f * (q.x * q.x + q.z * q.z);
        ey = (float)Math.Atan2(m02, m22);
        ez = (float)Math.Atan2(m10, m11);
      } else {
        float m20 = 2f * (q.x * q.z - q.w * q.y);
        float m00 = 1f - 2f * (q.y * q.y + q.z * q.z);
        ey = (float)Math.Atan2(-m20, m00);
        ez = 0f;
      }
      return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
    }

    static float Wrap(float degrees) {
      float d = degrees % 360f;
      if (d < 0f) d += 360f;
      if (d >= 360f - 1e-4f || d < 1e-4f) d = 0f;
      return d;
    }
  }
}
