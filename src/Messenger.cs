using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Whether a broadcast expects at least one listener. Without DONT_REQUIRE_LISTENER a broadcast
/// that finds nobody is reported as an error.
/// </summary>
public enum MessengerMode {
  DONT_REQUIRE_LISTENER,
  REQUIRE_LISTENER,
}

/// <summary>
/// The game's event bus for events without arguments. Listeners are kept per event name in one
/// table shared by every arity; delivery is synchronous and in the order listeners were added.
/// </summary>
public static class Messenger {
  /// <summary>
  /// One delegate per event name. A multicast delegate never changes once built, so a listener
  /// that removes itself during a broadcast does not disturb the running delivery.
  /// </summary>
  private static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

  public static void AddListener(string eventType, Action handler) {
    AddDelegate(eventType, handler);
  }

  public static void RemoveListener(string eventType, Action handler) {
    RemoveDelegate(eventType, handler);
  }

  public static void Broadcast(string eventType, MessengerMode mode = MessengerMode.REQUIRE_LISTENER) {
    Action handler = GetDelegate<Action>(eventType, mode);
    if (handler != null) {
      handler();
    }
  }

  /// <summary>
  /// A handler whose signature differs from the listeners already stored under the name is
  /// reported and not added.
  /// </summary>
  internal static void AddDelegate(string eventType, Delegate handler) {
    if (handler == null) {
      return;
    }
    Delegate existing;
    if (eventTable.TryGetValue(eventType, out existing) && existing.GetType() != handler.GetType()) {
      Debug.LogError("Adding a listener with signature " + handler.GetType() + " for \"" + eventType
        + "\" whose listeners have signature " + existing.GetType() + ".");
      return;
    }
    eventTable[eventType] = Delegate.Combine(existing, handler);
  }

  /// <summary>
  /// Removing a handler that is not there does nothing.
  /// </summary>
  internal static void RemoveDelegate(string eventType, Delegate handler) {
    Delegate existing;
    if (handler == null || !eventTable.TryGetValue(eventType, out existing) || existing.GetType() != handler.GetType()) {
      return;
    }
    Delegate rest = Delegate.Remove(existing, handler);
    if (rest == null) {
      eventTable.Remove(eventType);
    }
    else {
      eventTable[eventType] = rest;
    }
  }

  /// <summary>
  /// Returns the listeners of the name when they accept the broadcaster's arguments. No listener
  /// (unless the mode allows it) or another signature is reported with an error and gives null,
  /// so the broadcaster goes on.
  /// </summary>
  internal static TDelegate GetDelegate<TDelegate>(string eventType, MessengerMode mode) where TDelegate : class {
    Delegate existing;
    if (!eventTable.TryGetValue(eventType, out existing)) {
      if (mode == MessengerMode.REQUIRE_LISTENER) {
        Debug.LogError("Broadcasting message \"" + eventType + "\" but no listener found.");
      }
      return null;
    }
    TDelegate typed = existing as TDelegate;
    if (typed == null) {
      Debug.LogError("Broadcasting message \"" + eventType + "\" as " + typeof(TDelegate)
        + " but its listeners have signature " + existing.GetType() + ".");
      return null;
    }
    return typed;
  }
}

/// <summary>
/// Events with one argument.
/// </summary>
public static class Messenger<T> {
  public static void AddListener(string eventType, Action<T> handler) {
    Messenger.AddDelegate(eventType, handler);
  }

  public static void RemoveListener(string eventType, Action<T> handler) {
    Messenger.RemoveDelegate(eventType, handler);
  }

  public static void Broadcast(string eventType, T arg1, MessengerMode mode = MessengerMode.REQUIRE_LISTENER) {
    Action<T> handler = Messenger.GetDelegate<Action<T>>(eventType, mode);
    if (handler != null) {
      handler(arg1);
    }
  }
}

/// <summary>
/// Events with two arguments.
/// </summary>
public static class Messenger<T, U> {
  public static void AddListener(string eventType, Action<T, U> handler) {
    Messenger.AddDelegate(eventType, handler);
  }

  public static void RemoveListener(string eventType, Action<T, U> handler) {
    Messenger.RemoveDelegate(eventType, handler);
  }

  public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode = MessengerMode.REQUIRE_LISTENER) {
    Action<T, U> handler = Messenger.GetDelegate<Action<T, U>>(eventType, mode);
    if (handler != null) {
      handler(arg1, arg2);
    }
  }
}

/// <summary>
/// Events with three arguments.
/// </summary>
public static class Messenger<T, U, V> {
  public static void AddListener(string eventType, Action<T, U, V> handler) {
    Messenger.AddDelegate(eventType, handler);
  }

  public static void RemoveListener(string eventType, Action<T, U, V> handler) {
    Messenger.RemoveDelegate(eventType, handler);
  }

  public static void Broadcast(string eventType, T arg1, U arg2, V arg3, MessengerMode mode = MessengerMode.REQUIRE_LISTENER) {
    Action<T, U, V> handler = Messenger.GetDelegate<Action<T, U, V>>(eventType, mode);
    if (handler != null) {
      handler(arg1, arg2, arg3);
    }
  }
}
