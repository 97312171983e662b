// Stand-in for UnityEngine.AI.NavMeshAgent (Unity engine): a walker that moves its object straight along the corners of
// its path at `speed` (scaled time, in its own Update), stops `stoppingDistance` short of the end, turns to face where
// it walks, and re-plans when the carved obstacles change. Deactivating or disabling it drops its path; enabling it
// again places it where its transform is.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI {
  public class NavMeshAgent : Behaviour {
    [SerializeField] private float m_Speed = 3.5f;
    [SerializeField] private float m_StoppingDistance;
    [SerializeField] private bool m_AutoRepath = true;
    [SerializeField] private float m_Radius = 0.5f;
    [SerializeField] private int m_AvoidancePriority = 50;
    [SerializeField] private int m_WalkableMask = -1;

    // Runtime state: the corners still ahead (null: no path), the corner walked to next, the target.
    private Vector3[] corners;
    private int next;
    private NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
    private Vector3 target;
    private bool hasTarget;
    private bool stopped;
    private int pathVersion;

    public float speed { get { return m_Speed; } set { m_Speed = value; } }
    public float stoppingDistance { get { return m_StoppingDistance; } set { m_StoppingDistance = value; } }
    public float radius { get { return m_Radius; } set { m_Radius = value; } }
    public int avoidancePriority { get { return m_AvoidancePriority; } set { m_AvoidancePriority = value; } }

    public bool isStopped {
      get { return stopped; }
      set { stopped = value; }
    }

    public NavMeshPathStatus pathStatus { get { return status; } }
    /// <summary>A path is worked out at once here, so none is ever pending.</summary>
    public bool pathPending { get { return false; } }

    /// <summary>There are no off-mesh links here.</summary>
    public bool isOnOffMeshLink { get { return false; } }
    public OffMeshLinkData currentOffMeshLinkData { get { return new OffMeshLinkData(); } }
    /// <summary>Ends the current off-mesh link; with none being crossed there is nothing to end.</summary>
    public void CompleteOffMeshLink() {
    }

    /// <summary>The agent's position: its transform's position.</summary>
    public Vector3 nextPosition {
      get { return Position; }
      set { transform.position = value; }
    }

    /// <summary>The target set last (the end of the path), or the agent's position when there is none.</summary>
    public Vector3 destination {
      get { return hasTarget ? target : Position; }
      set { SetDestination(value); }
    }

    /// <summary>
    /// Distance left along the path. Infinity while the path does not reach its target (partial), 0 without a path.
    /// </summary>
    public float remainingDistance {
      get {
        if (corners == null) return 0f;
        if (status != NavMeshPathStatus.PathComplete) return float.PositiveInfinity;
        return PathLength(Position);
      }
    }

    /// <summary>A copy of the path ahead: the agent's position, then the corners still to reach.</summary>
    public NavMeshPath path {
      get {
        NavMeshPath p = new NavMeshPath();
        if (corners != null) {
          List<Vector3> list = new List<Vector3> { Position };
          for (int i = next; i < corners.Length; i++) list.Add(corners[i]);
          p.Set(list.ToArray(), status);
        }
        return p;
      }
      set { SetPath(value); }
    }

    public bool SetDestination(Vector3 target) {
      if (!isActiveAndEnabled) {
        Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
        return false;
      }
      this.target = target;
      hasTarget = true;
      Replan();
      return true;
    }

    /// <summary>Follows the given path (its first corner is where it starts).</summary>
    public bool SetPath(NavMeshPath path) {
      if (!isActiveAndEnabled) {
        Debug.LogError("\"SetPath\" can only be called on an active agent that has been placed on a NavMesh.");
        return false;
      }
      Vector3[] c = path != null ? path.corners : new Vector3[0];
      if (c.Length == 0 || path.status == NavMeshPathStatus.PathInvalid) {
        ResetPath();
        return false;
      }
      target = c[c.Length - 1];
      hasTarget = true;
      Follow(c, path.status);
      return true;
    }

    /// <summary>Computes a path from the agent to the target without following it.</summary>
    public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) {
      if (!isActiveAndEnabled) {
        Debug.LogError("\"CalculatePath\" can only be called on an active agent that has been placed on a NavMesh.");
        return false;
      }
      NavMesh.CalculatePath(Position, targetPosition, m_WalkableMask, path);
      return path.status != NavMeshPathStatus.PathInvalid;
    }

    public void ResetPath() {
      corners = null;
      hasTarget = false;
    }

    /// <summary>Moves the agent to the position at once, dropping its path.</summary>
    public bool Warp(Vector3 newPosition) {
      transform.position = newPosition;
      ResetPath();
      return true;
    }

    Vector3 Position {
      get { return transform.position; }
    }

    void Replan() {
      NavMeshPath p = new NavMeshPath();
      NavMesh.CalculatePath(Position, target, m_WalkableMask, p);
      Follow(p.corners, p.status);
    }

    void Follow(Vector3[] c, NavMeshPathStatus pathStatus) {
      status = pathStatus;
      pathVersion = NavMesh.Version;
      corners = c.Length > 0 ? c : null;
      next = Math.Min(1, c.Length);
    }

    float PathLength(Vector3 from) {
      float length = 0f;
      Vector3 previous = from;
      for (int i = next; i < corners.Length; i++) {
        length += (corners[i] - previous).magnitude;
        previous = corners[i];
      }
      return length;
    }

    void OnDisable() {
      ResetPath();
      stopped = false;
    }

    void Update() {
      if (corners == null || stopped) return;
      if (m_AutoRepath && hasTarget && pathVersion != NavMesh.Version) {
        Replan();
        if (corners == null) return;
      }
      float dt = Time.deltaTime;
      if (dt <= 0f) return;
      Vector3 start = Position;
      float remaining = PathLength(start);
      float budget = Math.Min(m_Speed * dt, remaining - m_StoppingDistance);
      Vector3 pos = start;
      while (budget > 0f && next < corners.Length) {
        Vector3 corner = corners[next];
        float d = (corner - pos).magnitude;
        if (d <= budget) {
          pos = corner;
          budget -= d;
          next++;
        } else {
          pos += (corner - pos) / d * budget;
          budget = 0f;
        }
      }
      Vector3 moved = pos - start;
      transform.position = pos;
      Vector3 flat = new Vector3(moved.x, 0f, moved.z);
      if (flat.sqrMagnitude > 1e-10f) transform.rotation = Quaternion.LookRotation(flat);
      // Reaching the last corner ends the path.
      if (next >= corners.Length) {
        corners = null;
      }
    }
  }
}
