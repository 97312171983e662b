// Stand-in for NGUI's EventDelegate: a callback kept in a list (UIPopupList.onChange) and called by Execute.
using System.Collections.Generic;

public class EventDelegate {
  public delegate void Callback();

  private readonly Callback mCallback;

  public EventDelegate(Callback call) {
    mCallback = call;
  }

  /// <summary>Calls the callback; false when there is none.</summary>
  public bool Execute() {
    if (mCallback == null) return false;
    mCallback();
    return true;
  }

  /// <summary>Adds the callback to the list unless the same callback is already there; returns its entry.</summary>
  public static EventDelegate Add(List<EventDelegate> list, Callback callback) {
    if (list == null) return null;
    for (int i = 0; i < list.Count; i++) {
      EventDelegate del = list[i];
      if (del != null && del.mCallback == callback) return del;
    }
    EventDelegate ed = new EventDelegate(callback);
    list.Add(ed);
    return ed;
  }

  /// <summary>Calls every delegate of the list in order.</summary>
  public static void Execute(List<EventDelegate> list) {
    if (list == null) return;
    for (int i = 0; i < list.Count; i++) {
      EventDelegate del = list[i];
      if (del != null) del.Execute();
    }
  }
}
