// Stand-in for NGUI's UIWidget: the base of every drawn UI element, keeping its colour (alpha is color.a), size and depth.
using UnityEngine;

/// <summary>
/// Keeps what is set; nothing is drawn. A higher depth draws in front.
/// </summary>
public class UIWidget : MonoBehaviour {
  /// <summary>Where a widget (or a tooltip) is anchored, in NGUI's order.</summary>
  public enum Pivot {
    TopLeft,
    Left,
    Right,
    Bottom,
    BottomRight
  }

  [SerializeField] protected Color mColor = new Color(1f, 1f, 1f, 1f);
  [SerializeField] protected int mWidth = 100;
  [SerializeField] protected int mHeight = 100;
  [SerializeField] protected int mDepth = 0;

  public Color color {
    get { return mColor; }
    set { mColor = value; }
  }

  /// <summary>The colour's alpha.</summary>
  public float alpha {
    get { return mColor.a; }
    set {
      Color c = mColor;
      c.a = value;
      mColor = c;
    }
  }

  public int width {
    get { return mWidth; }
    set { mWidth = value; }
  }

  public int height {
    get { return mHeight; }
    set { mHeight = value; }
  }

  public int depth {
    get { return mDepth; }
    set { mDepth = value; }
  }
}
