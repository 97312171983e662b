// Stand-in for UnityEngine.Component (Unity engine): a part of a GameObject, with its lifecycle state.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  /// <summary>Base of everything attached to a GameObject.</summary>
  public class Component : Object {
    private GameObject owner;
    internal bool awoken;
    internal bool enabledCalled;
    internal bool started;

    internal void AttachTo(GameObject go) { owner = go; }

    public GameObject gameObject { get { return owner; } }
    public Transform transform { get { return ReferenceEquals(owner, null) ? null : owner.transform; } }

    internal override string GetObjectName() { return ReferenceEquals(owner, null) ? base.GetObjectName() : owner.name; }
    internal override void SetObjectName(string value) {
      if (ReferenceEquals(owner, null)) base.SetObjectName(value); else owner.name = value;
    }

    public string tag {
      get { return owner.tag; }
      set { owner.tag = value; }
    }

    public bool CompareTag(string tag) { return owner.CompareTag(tag); }

    /// <summary>Whether the engine should treat this component as enabled (Behaviours override).</summary>
    internal virtual bool EnabledForMessages { get { return true; } }

    /// <summary>Runs Awake/OnEnable/OnDisable so the component matches its object's active state.</summary>
    internal void RefreshState() {
      if (destroyed || this is Transform) return;
      bool active = owner.activeInHierarchy;
      if (active && !awoken) {
        awoken = true;
        CoreMessages.Call(this, "Awake");
        if (destroyed) return;
        active = owner.activeInHierarchy;
      }
      bool shouldEnable = active && EnabledForMessages;
      if (shouldEnable && !enabledCalled) {
        enabledCalled = true;
        CoreMessages.Call(this, "OnEnable");
      } else if (!shouldEnable && enabledCalled) {
        Disable();
      }
      if (!active && this is MonoBehaviour) CoreCoroutines.StopAll((MonoBehaviour)this);
    }

    internal void Disable() {
      if (enabledCalled) {
        enabledCalled = false;
        CoreMessages.Call(this, "OnDisable");
      }
      if (this is MonoBehaviour && (destroyed || !owner.activeInHierarchy)) CoreCoroutines.StopAll((MonoBehaviour)this);
    }

    internal void DestroyComponent() {
      Disable();
      MonoBehaviour mb = this as MonoBehaviour;
      if (!ReferenceEquals(mb, null)) { CoreCoroutines.StopAll(mb); CoreInvokes.CancelAll(mb); }
      if (awoken) { awoken = false; CoreMessages.Call(this, "OnDestroy"); }
      if (!ReferenceEquals(owner, null)) owner.RemoveComponent(this);
      Unregister();
    }

    public T GetComponent<T>() { return owner.GetComponent<T>(); }
    public Component GetComponent(Type type) { return owner.GetComponent(type); }
    public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
    public void GetComponents<T>(List<T> results) { owner.GetComponents<T>(results); }
    public Component[] GetComponents(Type type) { return owner.GetComponents(type); }
    public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
    public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
    public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }
    public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
    public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
    public Component[] GetComponentsInChildren(Type type) { return owner.GetComponentsInChildren(type); }
    public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return owner.GetComponentsInChildren(type, includeInactive); }
    public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
    public Component GetComponentInParent(Type type) { return owner.GetComponentInParent(type); }
    public T[] GetComponentsInParent<T>() { return owner.GetComponentsInParent<T>(); }
    public T[] GetComponentsInParent<T>(bool includeInactive) { return owner.GetComponentsInParent<T>(includeInactive); }

    public void SendMessage(string methodName) { owner.SendMessage(methodName); }
    public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
    public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
    public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
    public void BroadcastMessage(string methodName) { owner.BroadcastMessage(methodName); }
    public void BroadcastMessage(string methodName, object parameter) { owner.BroadcastMessage(methodName, parameter); }
    public void BroadcastMessage(string methodName, SendMessageOptions options) { owner.BroadcastMessage(methodName, options); }
    public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { owner.BroadcastMessage(methodName, parameter, options); }
  }

  /// <summary>A component that can be enabled and disabled.</summary>
  public class Behaviour : Component {
    internal bool enabledFlag = true;

    /// <summary>Disabling calls OnDisable and stops Update; enabling calls OnEnable (on an active object).</summary>
    public bool enabled {
      get { return enabledFlag; }
      set {
        if (enabledFlag == value) return;
        enabledFlag = value;
        if (!destroyed && !ReferenceEquals(gameObject, null)) RefreshState();
      }
    }

    public bool isActiveAndEnabled { get { return !destroyed && enabledFlag && gameObject.activeInHierarchy; } }

    internal override bool EnabledForMessages { get { return enabledFlag; } }
  }
}
