// Stand-in for NGUI's UIGrid: lays out its child transforms in rows of maxPerLine cells, cellWidth by cellHeight apart.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Horizontal arrangement from the top left, in child order: cell (column, row) goes to local
/// (column * cellWidth, -row * cellHeight), keeping each child's z. maxPerLine 0 means one row.
/// As in NGUI, inactive children take a cell too unless hideInactive is set.
/// </summary>
public class UIGrid : MonoBehaviour {
  public float cellWidth = 200f;
  public float cellHeight = 200f;
  public int maxPerLine = 0;
  public bool hideInactive = false;

  private void Start() {
    Reposition();
  }

  /// <summary>The children that take a cell, in order.</summary>
  public List<Transform> GetChildList() {
    List<Transform> list = new List<Transform>();
    Transform myTrans = transform;
    for (int i = 0; i < myTrans.childCount; i++) {
      Transform t = myTrans.GetChild(i);
      if (t == null) continue;
      if (hideInactive && !t.gameObject.activeSelf) continue;
      list.Add(t);
    }
    return list;
  }

  public void Reposition() {
    List<Transform> list = GetChildList();
    int x = 0;
    int y = 0;
    for (int i = 0; i < list.Count; i++) {
      Transform t = list[i];
      t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
      if (++x >= maxPerLine && maxPerLine > 0) {
        x = 0;
        ++y;
      }
    }
  }
}
