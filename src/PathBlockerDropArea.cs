/*
 * Drop area that ignores clicks, drops and obstacle changes, and only turns view-state changes
 * into BlockBlocker calls: true for UNAVALEBLE, false for VISIBLE.
 */
using UnityEngine;
using SeldaLio;

public class PathBlockerDropArea : DropArea {

  public System.Action<bool> BlockBlocker = null;

  public override void SetObstacle(bool enable, bool sendMessage) {
  }

  public override void Awake() {
  }

  /// <summary>
  /// A repeated state returns early, so listeners hear of each change once. Other states update
  /// myState without a callback.
  /// </summary>
  public override void SetVisibleState(DropAreaViewState state) {
    if (state == myState) {
      return;
    }

    myState = state;

    switch (state)
    {
        case DropAreaViewState.UNAVALEBLE:
        {
                BlockBlocker?.Invoke(true);
                break;
            }
        case DropAreaViewState.VISIBLE:
        {
                BlockBlocker?.Invoke(false);
                break;
            }
    }
  }

  protected override void OnClick() {
  }

  protected override void OnDrop() {
  }
}
