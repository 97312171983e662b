// Stand-in for UnityEngine.Random (Unity engine): seeded pseudo-random numbers; the seed is fixed and
// restored when Engine.Reset runs, so runs and tests repeat.
using System;

namespace UnityEngine {
  public static class Random {
    public const int DefaultSeed = 12345;
    static System.Random rng = new System.Random(DefaultSeed);

    static Random() {
      Engine.Resetting += () => InitState(DefaultSeed);
    }

    /// <summary>Restarts the sequence from the given seed.</summary>
    public static void InitState(int seed) {
      rng = new System.Random(seed);
    }

    /// <summary>A float in [0, 1], both ends included.</summary>
    public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }

    /// <summary>An int in [min, max): the upper bound is excluded; min when both are equal.</summary>
    public static int Range(int min, int max) {
      if (min < max) return min + rng.Next(max - min);
      if (min == max) return min;
      return max + 1 + rng.Next(min - max);
    }

    public static Vector2 insideUnitCircle {
      get {
        double angle = rng.NextDouble() * Math.PI * 2.0;
        double radius = Math.Sqrt(rng.NextDouble());
        return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
      }
    }
  }
}
