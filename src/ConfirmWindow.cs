using System;
using UnityEngine;

/// <summary>
/// Modal question opened by "show_confirm_window": it shows the text; OK closes it and runs the
/// action, cancel only closes it.
/// </summary>
public class ConfirmWindow : MonoBehaviour {
  [SerializeField]
  private UILabel messageLabel;

  private Action onConfirm;

  private void Awake() {
    Messenger<Action, string>.AddListener("show_confirm_window", Show);
    Hide();
  }

  private void OnDestroy() {
    Messenger<Action, string>.RemoveListener("show_confirm_window", Show);
  }

  private void Show(Action action, string text) {
    onConfirm = action;
    messageLabel.text = text;
    gameObject.SetActive(true);
    NGUITools.BringForward(gameObject);
  }

  private void Hide() {
    gameObject.SetActive(false);
  }

  /// <summary>
  /// The window closes before the action runs, so an action that opens another question keeps
  /// it open.
  /// </summary>
  public void OkClick() {
    Action action = onConfirm;
    onConfirm = null;
    Hide();
    if (action != null) {
      action();
    }
  }

  public void CancelClick() {
    onConfirm = null;
    Hide();
  }
}
