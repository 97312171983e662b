using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Route of the enemies: the path points walked in order from the entrance to the core, and the
/// exit they leave by. Without points set, the scene's "PointOfPath_down" is the core and
/// "PointOfPath_upSpawn" the exit (the names PathShower uses).
/// </summary>
public class Path : MonoBehaviour
{
  public const string CoreName = "PointOfPath_down";
  public const string ExitName = "PointOfPath_upSpawn";

  /// <summary>
  /// Walked in order; the last one is the core.
  /// </summary>
  public List<PathPoint> Points = new List<PathPoint>();

  public PathPoint Exit;

  private bool resolved;

  /// <summary>
  /// Fills in the named scene points on first use, once the scene is built.
  /// </summary>
  private void Resolve()
  {
    if (resolved)
      return;
    resolved = true;
    if (Points.Count == 0)
    {
      PathPoint core = FindPoint(CoreName);
      if (core != null)
        Points.Add(core);
    }
    if (Exit == null)
      Exit = FindPoint(ExitName);
  }

  public int Count { get { Resolve(); return Points.Count; } }

  public Vector3 GetPosition(int index)
  {
    Resolve();
    return Points[index].transform.position;
  }

  public Vector3 ExitPosition
  {
    get
    {
      Resolve();
      return Exit != null ? Exit.transform.position : transform.position;
    }
  }

  /// <summary>
  /// Index of the point to walk to first from a position: the nearest point, or the one after it
  /// when the position already lies between the two.
  /// </summary>
  public int GetStartIndex(Vector3 position)
  {
    if (Count == 0)
      return 0;
    int nearest = 0;
    for (int i = 1; i < Points.Count; i++)
      if ((GetPosition(i) - position).sqrMagnitude < (GetPosition(nearest) - position).sqrMagnitude)
        nearest = i;

    if (nearest + 1 < Points.Count &&
        (GetPosition(nearest + 1) - position).sqrMagnitude < (GetPosition(nearest + 1) - GetPosition(nearest)).sqrMagnitude)
      return nearest + 1;
    return nearest;
  }

  private static PathPoint FindPoint(string name)
  {
    GameObject go = GameObject.Find(name);
    if (go == null)
      return null;
    PathPoint point = go.GetComponent<PathPoint>();
    return point != null ? point : go.AddComponent<PathPoint>();
  }
}
