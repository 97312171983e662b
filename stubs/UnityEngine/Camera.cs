// Stand-in for UnityEngine.Camera (Unity engine): `Camera.main` is the first enabled camera on an active object tagged
// "MainCamera".
using System;

namespace UnityEngine {
  public class Camera : Behaviour {
    public static Camera main {
      get {
        foreach (Camera c in Object.FindObjectsOfType<Camera>()) {
          if (c.enabled && c.gameObject.CompareTag("MainCamera")) return c;
        }
        return null;
      }
    }
  }
}
