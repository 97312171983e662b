// Stand-in for NGUI's UISprite: a widget showing one sprite of an atlas by name (any name is accepted; there is no atlas).
using UnityEngine;

public class UISprite : UIWidget {
  [SerializeField] private string mSpriteName = "";

  public string spriteName {
    get { return mSpriteName; }
    set { mSpriteName = value ?? ""; }
  }
}
