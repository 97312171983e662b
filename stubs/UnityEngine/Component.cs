// Stand-in for UnityEngine.Component (Unity engine): a part of a GameObject, with its lifecycle state.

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
    public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
    public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
    public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }

    public void SendMessage(string methodName) { owner.SendMessage(methodName); }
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
