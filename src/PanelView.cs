/*
 * Base for panels that subclasses show and hide by overriding Show and Hide.
 */
using UnityEngine;

public abstract class PanelView : MonoBehaviour {
  public abstract void Show();
  public abstract void Hide();
}
