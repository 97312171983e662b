// Stand-in for UnityEngine.Texture, Texture2D, Sprite and Avatar (Unity engine): named asset holders.
using System;

namespace UnityEngine {
  public class Texture : Object {
    [SerializeField] private int m_Width;
    [SerializeField] private int m_Height;

    public int width { get { return m_Width; } set { m_Width = value; } }
    public int height { get { return m_Height; } set { m_Height = value; } }
  }

  public class Texture2D : Texture {
    public Texture2D(int width, int height) {
      this.width = width;
      this.height = height;
      name = "";
    }
  }

  public class Sprite : Object {
  }

  public class Avatar : Object {
  }
}
