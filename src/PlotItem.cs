using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A story dialogue: its lines in the order they are shown.
/// </summary>
[CreateAssetMenu(fileName = "NewPlot", menuName = "Create Plot", order = 6)]
public class PlotItem : ScriptableObject {
  [SerializeField]
  private List<PlotDataItem> data = new List<PlotDataItem>();

  public IEnumerable<PlotDataItem> GetData() {
    return data;
  }
}
