// Stand-in for NGUI's UITexture: a widget showing a whole texture, with a fill amount (0..1) for bars.
using UnityEngine;

public class UITexture : UIWidget {
  [SerializeField] private Texture mTexture;
  [SerializeField] private float mFillAmount = 1f;

  public Texture mainTexture {
    get { return mTexture; }
    set { mTexture = value; }
  }

  /// <summary>Clamped to 0..1.</summary>
  public float fillAmount {
    get { return mFillAmount; }
    set { mFillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
  }
}
