// Stand-in for UnityEngine.Matrix4x4 (Unity engine): 4x4 transform matrices (TRS, multiply points/vectors, inverse).
using System;

namespace UnityEngine {
  [Serializable]
  public struct Matrix4x4 : IEquatable<Matrix4x4> {
    // Fields are named m<row><column>, as in Unity.
    public float m00, m10, m20, m30;
    public float m01, m11, m21, m31;
    public float m02, m12, m22, m32;
    public float m03, m13, m23, m33;

    public Matrix4x4(Vector4 column0, Vector4 column1, Vector4 column2, Vector4 column3) {
      m00 = column0.x; m10 = column0.y; m20 = column0.z; m30 = column0.w;
      m01 = column1.x; m11 = column1.y; m21 = column1.z; m31 = column1.w;
      m02 = column2.x; m12 = column2.y; m22 = column2.z; m32 = column2.w;
      m03 = column3.x; m13 = column3.y; m23 = column3.z; m33 = column3.w;
    }

    public static Matrix4x4 zero { get { return new Matrix4x4(); } }
    public static Matrix4x4 identity {
      get {
        return new Matrix4x4(new Vector4(1f, 0f, 0f, 0f), new Vector4(0f, 1f, 0f, 0f),
                             new Vector4(0f, 0f, 1f, 0f), new Vector4(0f, 0f, 0f, 1f));
      }
    }

    public float this[int row, int column] {
      get { return this[row + column * 4]; }
      set { this[row + column * 4] = value; }
    }

    public float this[int index] {
      get {
        switch (index) {
          case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
          case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
          case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
          case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
          default: throw new IndexOutOfRangeException("Invalid matrix index!");
        }
      }
      set {
        switch (index) {
          case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
          case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
          case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
          case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
          default: throw new IndexOutOfRangeException("Invalid matrix index!");
        }
      }
    }

    public Vector4 GetColumn(int index) { return new Vector4(this[0, index], this[1, index], this[2, index], this[3, index]); }
    public Vector4 GetRow(int index) { return new Vector4(this[index, 0], this[index, 1], this[index, 2], this[index, 3]); }
    public void SetColumn(int index, Vector4 column) {
      this[0, index] = column.x; this[1, index] = column.y; this[2, index] = column.z; this[3, index] = column.w;
    }

    /// <summary>Translation, rotation and scale: a point is scaled, then rotated, then moved.</summary>
    public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) {
      Vector3 c0 = q * new Vector3(s.x, 0f, 0f);
      Vector3 c1 = q * new Vector3(0f, s.y, 0f);
      Vector3 c2 = q * new Vector3(0f, 0f, s.z);
      return new Matrix4x4(new Vector4(c0.x, c0.y, c0.z, 0f), new Vector4(c1.x, c1.y, c1.z, 0f),
                           new Vector4(c2.x, c2.y, c2.z, 0f), new Vector4(pos.x, pos.y, pos.z, 1f));
    }
    public static Matrix4x4 Translate(Vector3 vector) { return TRS(vector, Quaternion.identity, Vector3.one); }
    public static Matrix4x4 Rotate(Quaternion q) { return TRS(Vector3.zero, q, Vector3.one); }
    public static Matrix4x4 Scale(Vector3 vector) { return TRS(Vector3.zero, Quaternion.identity, vector); }

    public Vector3 GetPosition() { return new Vector3(m03, m13, m23); }

    public Vector3 MultiplyPoint(Vector3 p) {
      float x = m00 * p.x + m01 * p.y + m02 * p.z + m03;
      float y = m10 * p.x + m11 * p.y + m12 * p.z + m13;
      float z = m20 * p.x + m21 * p.y + m22 * p.z + m23;
      float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
      if (w == 0f || w == 1f) return new Vector3(x, y, z);
      return new Vector3(x / w, y / w, z / w);
    }
    public Vector3 MultiplyPoint3x4(Vector3 p) {
      return new Vector3(m00 * p.x + m01 * p.y + m02 * p.z + m03,
                         m10 * p.x + m11 * p.y + m12 * p.z + m13,
                         m20 * p.x + m21 * p.y + m22 * p.z + m23);
    }
    public Vector3 MultiplyVector(Vector3 v) {
      return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z,
                         m10 * v.x + m11 * v.y + m12 * v.z,
                         m20 * v.x + m21 * v.y + m22 * v.z);
    }

    public Matrix4x4 transpose {
      get {
        Matrix4x4 r = new Matrix4x4();
        for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) r[i, j] = this[j, i];
        return r;
      }
    }

    public Matrix4x4 inverse { get { return Inverse(this); } }

    /// <summary>General inverse by Gauss-Jordan elimination; a singular matrix gives zero, as in Unity.</summary>
    public static Matrix4x4 Inverse(Matrix4x4 m) {
      double[,] a = new double[4, 8];
      for (int i = 0; i < 4; i++) {
        for (int j = 0; j < 4; j++) a[i, j] = m[i, j];
        a[i, 4 + i] = 1.0;
      }
      for (int col = 0; col < 4; col++) {
        int pivot = col;
        for (int r = col + 1; r < 4; r++) if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col])) pivot = r;
        if (Math.Abs(a[pivot, col]) < 1e-12) return zero;
        if (pivot != col) for (int k = 0; k < 8; k++) { double t = a[col, k]; a[col, k] = a[pivot, k]; a[pivot, k] = t; }
        double div = a[col, col];
        for (int k = 0; k < 8; k++) a[col, k] /= div;
        for (int r = 0; r < 4; r++) {
          if (r == col) continue;
          double f = a[r, col];
          if (f == 0.0) continue;
          for (int k = 0; k < 8; k++) a[r, k] -= f * a[col, k];
        }
      }
      Matrix4x4 result = new Matrix4x4();
      for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) result[i, j] = (float)a[i, 4 + j];
      return result;
    }

    public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs) {
      Matrix4x4 r = new Matrix4x4();
      for (int i = 0; i < 4; i++) {
        for (int j = 0; j < 4; j++) {
          r[i, j] = lhs[i, 0] * rhs[0, j] + lhs[i, 1] * rhs[1, j] + lhs[i, 2] * rhs[2, j] + lhs[i, 3] * rhs[3, j];
        }
      }
      return r;
    }
    public static Vector4 operator *(Matrix4x4 lhs, Vector4 v) {
      return new Vector4(lhs.m00 * v.x + lhs.m01 * v.y + lhs.m02 * v.z + lhs.m03 * v.w,
                         lhs.m10 * v.x + lhs.m11 * v.y + lhs.m12 * v.z + lhs.m13 * v.w,
                         lhs.m20 * v.x + lhs.m21 * v.y + lhs.m22 * v.z + lhs.m23 * v.w,
                         lhs.m30 * v.x + lhs.m31 * v.y + lhs.m32 * v.z + lhs.m33 * v.w);
    }

    public static bool operator ==(Matrix4x4 lhs, Matrix4x4 rhs) { return lhs.Equals(rhs); }
    public static bool operator !=(Matrix4x4 lhs, Matrix4x4 rhs) { return !lhs.Equals(rhs); }
    public override bool Equals(object other) { return other is Matrix4x4 && Equals((Matrix4x4)other); }
    public bool Equals(Matrix4x4 other) {
      for (int i = 0; i < 16; i++) if (this[i] != other[i]) return false;
      return true;
    }
    public override int GetHashCode() {
      int h = 17;
      for (int i = 0; i < 16; i++) h = h * 31 + this[i].GetHashCode();
      return h;
    }
    public override string ToString() {
      return GetRow(0) + "\n" + GetRow(1) + "\n" + GetRow(2) + "\n" + GetRow(3);
    }
  }
}
