using System;
using UnityEngine;

/// <summary>
/// Shows tutorial tooltips next to scene objects. Each tooltip is a copy of tooltipPrefab (a
/// label, or an object with a label below it; a bare label without a prefab) placed beside its
/// target; a pausing tooltip stops time until every pausing tooltip is hidden.
/// </summary>
public class TutorialPresenter : MonoBehaviour {
  public static TutorialPresenter Link;

  [SerializeField]
  private GameObject tooltipPrefab;

  private int pausedCount;
  private float timeScaleBeforePause = 1;

  private void Awake() {
    Link = this;
  }

  private void OnDestroy() {
    if (Link == this) {
      Link = null;
    }
  }

  /// <summary>
  /// Places the tooltip offset units beside target on the side the pivot names (Left puts it to
  /// the right of the target, Bottom above it), with text in its label. The returned action hides
  /// it; calling it again does nothing.
  /// </summary>
  public Action ShowTooltip(UIWidget.Pivot pivot, GameObject target, string text, int offset = 30, bool pause = false) {
    GameObject tooltip;
    if (tooltipPrefab != null) {
      tooltip = NGUITools.AddChild(gameObject, tooltipPrefab);
    }
    else {
      // Without a prefab the tooltip is a bare label.
      tooltip = new GameObject("Tooltip");
      tooltip.transform.parent = transform;
      tooltip.AddComponent<UILabel>();
    }
    tooltip.SetActive(true);
    UILabel label = tooltip.GetComponentInChildren<UILabel>();
    if (label != null) {
      label.text = text;
    }
    if (target != null) {
      tooltip.transform.position = target.transform.position;
      tooltip.transform.localPosition += GetDirection(pivot) * offset;
    }
    NGUITools.BringForward(tooltip);

    if (pause) {
      if (pausedCount == 0) {
        timeScaleBeforePause = Time.timeScale;
      }
      pausedCount++;
      Time.timeScale = 0;
    }

    bool hidden = false;
    return delegate {
      if (hidden) {
        return;
      }
      hidden = true;
      Destroy(tooltip);
      if (pause) {
        pausedCount--;
        if (pausedCount == 0) {
          Time.timeScale = timeScaleBeforePause;
        }
      }
    };
  }

  /// <summary>
  /// The tooltip sits on the side opposite to its pivot: a Left pivot moves it right, a Bottom
  /// pivot moves it up.
  /// </summary>
  private static Vector3 GetDirection(UIWidget.Pivot pivot) {
    string name = pivot.ToString();
    float x = name.Contains("Left") ? 1 : (name.Contains("Right") ? -1 : 0);
    float y = name.Contains("Bottom") ? 1 : (name.Contains("Top") ? -1 : 0);
    return new Vector3(x, y, 0);
  }
}
