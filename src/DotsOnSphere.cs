using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Points spread evenly (a Fibonacci spiral) over a sphere of diameter 1 around this object,
/// scaled with it.
/// </summary>
public class DotsOnSphere : MonoBehaviour
{
  [SerializeField]
  private int count = 24;

  public void SetScale(float diameter)
  {
    transform.localScale = Vector3.one * diameter;
  }

  public List<Vector3> GetGlobalPositions()
  {
    List<Vector3> positions = new List<Vector3>();
    double goldenAngle = Math.PI * (3 - Math.Sqrt(5));
    float radius = transform.localScale.x / 2;
    for (int i = 0; i < count; i++)
    {
      double y = count == 1 ? 0 : 1 - 2.0 * i / (count - 1);
      double r = Math.Sqrt(1 - y * y);
      double a = goldenAngle * i;
      Vector3 onSphere = new Vector3((float)(Math.Cos(a) * r), (float)y, (float)(Math.Sin(a) * r));
      positions.Add(transform.position + onSphere * radius);
    }
    return positions;
  }
}
