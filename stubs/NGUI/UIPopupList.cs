// Stand-in for NGUI's UIPopupList: a drop-down of strings; setting value to a new item fires onChange with UIPopupList.current set to the list.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour {
  /// <summary>The popup whose onChange is running, null otherwise.</summary>
  public static UIPopupList current;

  public List<string> items = new List<string>();
  public List<EventDelegate> onChange = new List<EventDelegate>();

  [SerializeField] private string mSelectedItem;

  /// <summary>The selected item; choosing a different one fires onChange.</summary>
  public string value {
    get { return mSelectedItem; }
    set {
      if (mSelectedItem == value) return;
      mSelectedItem = value;
      if (mSelectedItem != null) TriggerCallbacks();
    }
  }

  private void TriggerCallbacks() {
    UIPopupList old = current;
    current = this;
    try {
      EventDelegate.Execute(onChange);
    } finally {
      current = old;
    }
  }
}
