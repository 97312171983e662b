/*
 * Waypoint node in a path graph. It holds flags, a type and a list of neighbour points it leads
 * to, and in the editor it draws green arrows to each neighbour when Debugging is set.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using I2.Loc;

public class PathPoint : MonoBehaviour {
  public bool IsBlock = false;
  public bool Debugging = false;

  [SerializeField]
  private PathPointType type = PathPointType.StandardWay;

  public PathPointType Type { get { return type; } set { type = value; } }

  public bool IsVisited = false;


  public bool IsBusy = false;



  [SerializeField]
  public List<PathPoint> listMovePoints = new List<PathPoint>();

  public List<PathPoint> MoveList { get { return listMovePoints; } }

  /// <summary>
  /// Skips duplicates so each neighbour appears once. Contains makes each call linear in the list's
  /// length.
  /// </summary>
  public void AddPathPoint(PathPoint value) {
    if (!listMovePoints.Contains(value)) {
      listMovePoints.Add(value);
    }
  }

  private void OnDrawGizmos() {
    if (Debugging) {
      Vector3 direction;

      foreach (PathPoint next in listMovePoints) {
        // Null entries in the serialized list are skipped, so a deleted neighbour does not break
        // gizmo drawing.
        if (next == null) {
          continue;
        }
        direction = next.transform.position - transform.position;
        // Shortens the arrow by 0.4 units along its direction, so it ends before the neighbour's
        // position.
        DrawArrow.ForGizmo(transform.position, direction - (direction.normalized * 0.4f), Color.green, 1);
      }
    }
  }
}
