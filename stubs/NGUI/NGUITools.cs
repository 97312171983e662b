// Stand-in for NGUI's NGUITools: AddChild (instantiate a prefab under a parent) and BringForward (raise widget depths).
using System.Linq;
using UnityEngine;

public static class NGUITools {
  /// <summary>
  /// Instantiates prefab under parent with local position zero, rotation identity, scale one and the
  /// parent's layer; returns the new object.
  /// </summary>
  public static GameObject AddChild(GameObject parent, GameObject prefab) {
    GameObject go = UnityEngine.Object.Instantiate(prefab);
    if (go != null && parent != null) {
      Transform t = go.transform;
      t.parent = parent.transform;
      t.localPosition = Vector3.zero;
      t.localRotation = Quaternion.identity;
      t.localScale = Vector3.one;
      go.layer = parent.layer;
    }
    return go;
  }

  /// <summary>
  /// Draws go in front of the rest: raises every widget under it by 1000, then renumbers all live
  /// widgets' depths from 0 keeping their order (NGUI's AdjustDepth and NormalizeWidgetDepths).
  /// </summary>
  public static void BringForward(GameObject go) {
    if (go == null) return;
    UIWidget[] mine = go.GetComponentsInChildren<UIWidget>(true);
    if (mine.Length == 0) return;
    for (int i = 0; i < mine.Length; i++) mine[i].depth += 1000;
    NormalizeWidgetDepths();
  }

  private static void NormalizeWidgetDepths() {
    // OrderBy is stable, so widgets of equal depth keep their order and stay equal.
    UIWidget[] sorted = UnityEngine.Object.FindObjectsOfType<UIWidget>().OrderBy(w => w.depth).ToArray();
    if (sorted.Length == 0) return;
    int start = 0;
    int lastDepth = sorted[0].depth;
    for (int i = 0; i < sorted.Length; i++) {
      UIWidget w = sorted[i];
      if (w.depth != lastDepth) {
        lastDepth = w.depth;
        ++start;
      }
      w.depth = start;
    }
  }
}
