using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Walks a unit with its NavMeshAgent along a Path: point by point to the core, then to the exit.
/// Can also chase a target, jump and stop. Destinations wait until the agent is enabled.
/// </summary>
public class PathMovement : MonoBehaviour, IMovement
{
  [SerializeField]
  private float moveSpeed = 3.5f;
  /// <summary>
  /// A point counts as reached within this distance (on the ground plane).
  /// </summary>
  [SerializeField]
  private float reachDistance = 0.5f;

  private NavMeshAgent agent;
  private Path path;
  private int pointIndex;
  private bool following;
  private ITarget target;
  private bool destinationPending;
  private Vector3 destination;
  private bool isMoving;
  private IEnumerator jump;
  private Vector3 lastPosition;
  private Vector3 direction = new Vector3(0, 0, 1);

  public event Action MoveStateChanged;

  public Vector3 Direction { get { return direction; } }

  public bool HasFly { get; set; }

  public ObjectType ObjectType { get; set; }

  public bool IsMoving { get { return isMoving; } }

  public bool MoveToExit { get; set; }

  public float MoveSpeed
  {
    get { return moveSpeed; }
    set
    {
      moveSpeed = value;
      if (Agent != null)
        Agent.speed = value;
    }
  }

  public Path SetPath
  {
    set { FollowPath(value); }
  }

  private NavMeshAgent Agent
  {
    get
    {
      if (agent == null)
        agent = GetComponent<NavMeshAgent>();
      return agent;
    }
  }

  private void Awake()
  {
    if (Agent != null)
      Agent.speed = moveSpeed;
    lastPosition = transform.position;
  }

  /// <summary>
  /// Starts walking: to the exit with MoveToExit, else along the points from the one ahead.
  /// A null path keeps the current one.
  /// </summary>
  public void FollowPath(Path path)
  {
    if (path != null)
      this.path = path;
    StopJump();
    target = null;
    if (this.path == null)
      return;

    following = true;
    if (MoveToExit)
      GoTo(this.path.ExitPosition);
    else if (this.path.Count > 0)
    {
      pointIndex = this.path.GetStartIndex(transform.position);
      GoTo(this.path.GetPosition(pointIndex));
    }
  }

  public void MoveToTarget(ITarget target)
  {
    StopJump();
    following = false;
    this.target = target;
    if (target != null)
      GoTo(target.GlobalPosition);
  }

  /// <summary>
  /// Moves straight to the position in time seconds (at once for 0), then walks the path again
  /// with moveToPath, or stays.
  /// </summary>
  public void JumpTo(Vector3 targetGlobalPosition, float time, bool moveToPath)
  {
    StopJump();
    following = false;
    target = null;
    SetAgentStopped(true);
    jump = Jump(targetGlobalPosition, time, moveToPath);
    StartCoroutine(jump);
  }

  public void StopMovement()
  {
    StopJump();
    following = false;
    target = null;
    destinationPending = false;
    SetAgentStopped(true);
    UpdateMoveState();
  }

  public void Die_Uninit()
  {
    StopMovement();
  }

  private IEnumerator Jump(Vector3 to, float time, bool moveToPath)
  {
    Vector3 from = transform.position;
    float passed = 0;
    while (passed < time)
    {
      transform.position = from + (to - from) * (passed / time);
      yield return null;
      passed += Time.deltaTime;
    }
    transform.position = to;
    if (Agent != null && Agent.isActiveAndEnabled)
      Agent.Warp(to);
    jump = null;
    if (moveToPath)
      FollowPath(null);
  }

  private void StopJump()
  {
    if (jump != null)
      StopCoroutine(jump);
    jump = null;
  }

  private void GoTo(Vector3 position)
  {
    destination = position;
    destinationPending = true;
    ApplyDestination();
  }

  /// <summary>
  /// The agent takes a destination only while enabled (Base enables it at the end of the spawn
  /// frame); until then it stays pending.
  /// </summary>
  private void ApplyDestination()
  {
    if (!destinationPending || Agent == null || !Agent.isActiveAndEnabled)
      return;
    destinationPending = false;
    Agent.speed = moveSpeed;
    Agent.isStopped = false;
    Agent.SetDestination(destination);
    UpdateMoveState();
  }

  private void SetAgentStopped(bool stopped)
  {
    if (Agent != null && Agent.isActiveAndEnabled)
      Agent.isStopped = stopped;
  }

  private void Update()
  {
    ApplyDestination();

    if (target != null)
    {
      if (target.HP <= 0)
        StopMovement();
      else if (!destinationPending && (target.GlobalPosition - destination).sqrMagnitude > reachDistance * reachDistance)
        GoTo(target.GlobalPosition);
    }
    else if (following && !destinationPending && path != null && Reached(destination))
      NextPoint();

    Vector3 delta = transform.position - lastPosition;
    if (delta.sqrMagnitude > 0.000001f)
      direction = delta.normalized;
    lastPosition = transform.position;
    UpdateMoveState();
  }

  /// <summary>
  /// On to the next point; past the last one (the core) the unit turns to the exit, and at the
  /// exit it stops (the exit watcher takes it off the map).
  /// </summary>
  private void NextPoint()
  {
    if (MoveToExit)
    {
      StopMovement();
      return;
    }

    pointIndex++;
    if (pointIndex < path.Count)
    {
      GoTo(path.GetPosition(pointIndex));
      return;
    }

    // UnitBase keeps its target's exit flag in step with the movement.
    UnitBase unit = GetComponent<UnitBase>();
    if (unit != null)
      unit.IsExitMove = true;
    else
    {
      MoveToExit = true;
      FollowPath(null);
    }
  }

  /// <summary>
  /// The agent halts at its stopping distance, so that counts as reached too.
  /// </summary>
  private bool Reached(Vector3 point)
  {
    Vector3 d = point - transform.position;
    d.y = 0;
    float r = reachDistance;
    if (Agent != null && Agent.stoppingDistance + 0.1f > r)
      r = Agent.stoppingDistance + 0.1f;
    return d.sqrMagnitude <= r * r;
  }

  private void UpdateMoveState()
  {
    bool moving = (following || target != null || jump != null) &&
                  (jump != null || (Agent != null && Agent.isActiveAndEnabled && !Agent.isStopped));
    if (moving == isMoving)
      return;
    isMoving = moving;
    if (MoveStateChanged != null)
      MoveStateChanged();
  }
}
