// Stand-in for UnityEngine.Mathf (Unity engine): float maths helpers with Unity's names and int overloads.
using System;

namespace UnityEngine {
  public static class Mathf {
    public const float PI = 3.14159274f;
    public const float Infinity = float.PositiveInfinity;
    public const float Deg2Rad = PI / 180f;
    public const float Rad2Deg = 180f / PI;
    /// <summary>
    /// This is fixed at float.Epsilon here; Unity uses the smallest normal float instead on
    /// platforms that flush denormals to zero.
    /// </summary>
    public static readonly float Epsilon = float.Epsilon;

    public static float Sin(float f) { return (float)Math.Sin(f); }
    public static float Cos(float f) { return (float)Math.Cos(f); }
    public static float Abs(float f) { return Math.Abs(f); }
    public static float Min(float a, float b) { return a < b ? a : b; }
    public static int Min(int a, int b) { return a < b ? a : b; }
    public static float Max(float a, float b) { return a > b ? a : b; }
    public static int Max(int a, int b) { return a > b ? a : b; }
    public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
    public static int FloorToInt(float f) { return (int)Math.Floor(f); }

    public static float Clamp(float value, float min, float max) {
      if (value < min) value = min;
      else if (value > max) value = max;
      return value;
    }
    public static float Clamp01(float value) { return value < 0f ? 0f : (value > 1f ? 1f : value); }

    public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
  }
}
