using System;

/// <summary>
/// Values of one skill level: how long it lasts, its strength (a fraction) and the gold cost of
/// the next level.
/// </summary>
[Serializable]
public class SkillDataItem {
  public float Duration;
  public float Factor;
  public int Cost;
}
