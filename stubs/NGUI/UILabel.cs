// Stand-in for NGUI's UILabel: a text widget whose text reads back exactly as set, colour markup such as "[ff0000]" included.
using UnityEngine;

public class UILabel : UIWidget {
  [SerializeField] private string mText = "";

  /// <summary>Null is kept as an empty string, as NGUI does.</summary>
  public string text {
    get { return mText; }
    set { mText = value ?? ""; }
  }
}
