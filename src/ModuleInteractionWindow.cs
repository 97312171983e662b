using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Window opened by "show_iteraction_module_window": one ModuleIteractionLabelData per line of
/// the module set's description, and how many copies of the module the design holds.
/// </summary>
public class ModuleInteractionWindow : MonoBehaviour {
  [SerializeField]
  private UIGrid grid;

  [SerializeField]
  private GameObject labelPrefab;

  [SerializeField]
  private UILabel countLabel;

  /// <summary>
  /// Line views made so far; they are reused and the ones not needed are hidden.
  /// </summary>
  [SerializeField]
  private List<ModuleIteractionLabelData> labels = new List<ModuleIteractionLabelData>();

  private void Awake() {
    Messenger<string, int>.AddListener("show_iteraction_module_window", Show);
    Hide();
  }

  private void OnDestroy() {
    Messenger<string, int>.RemoveListener("show_iteraction_module_window", Show);
  }

  private void Show(string compound, int countInTemplate) {
    gameObject.SetActive(true);
    NGUITools.BringForward(gameObject);
    var lines = new List<string>();
    foreach (var line in compound.Split('\n')) {
      if (line.Trim().Length > 0) {
        lines.Add(line);
      }
    }
    for (int i = 0; i < lines.Count; i++) {
      if (i >= labels.Count) {
        labels.Add(NGUITools.AddChild(grid.gameObject, labelPrefab).GetComponent<ModuleIteractionLabelData>());
      }
      labels[i].Init(lines[i]);
    }
    for (int i = lines.Count; i < labels.Count; i++) {
      labels[i].Hide();
    }
    if (countLabel != null) {
      countLabel.text = "x" + countInTemplate;
    }
    if (grid != null) {
      grid.Reposition();
    }
  }

  public void Hide() {
    gameObject.SetActive(false);
  }
}
