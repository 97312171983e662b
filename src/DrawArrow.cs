using System;
using UnityEngine;

/// <summary>
/// Draws an arrow for editor gizmos: the shaft and two head strokes, turned in the ground plane.
/// </summary>
public static class DrawArrow
{
  public static void ForGizmo(Vector3 pos, Vector3 direction, Color color, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20.0f)
  {
    Debug.DrawRay(pos, direction, color);
    if (direction.sqrMagnitude == 0)
      return;

    Vector3 back = direction.normalized * -1;
    Vector3 side = new Vector3(-back.z, 0, back.x);
    double angle = arrowHeadAngle * Math.PI / 180;
    float cos = (float)Math.Cos(angle);
    float sin = (float)Math.Sin(angle);
    Vector3 tip = pos + direction;
    Debug.DrawRay(tip, (back * cos + side * sin) * arrowHeadLength, color);
    Debug.DrawRay(tip, (back * cos - side * sin) * arrowHeadLength, color);
  }
}
