/*
 * Walks a NavMesh agent as a visible path marker. It goes from its spawn point to the core, or,
 * with showExit, alternately to the core and then the exit. Broadcast messages drive it. Game
 * start begins the walk after two frames. Tower builds and time-scale changes recheck the route. A
 * reload message recomputes the path after two end-of-frame waits. When no complete path exists,
 * the agent is reset to its start and sent toward the core. Awake adds four listeners and
 * OnDestroy removes the same four.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class PathShower : MonoBehaviour
{
    [SerializeField]
    public NavMeshAgent agent;
    [SerializeField]
    private bool showExit;
    [SerializeField]
    private GameObject particleSystem;
    private Transform exitPosition;
    private Transform corePosition;
    private Transform toPosition;
    private bool toFinish = false;
    private Vector3 startPosition;

    private void Awake()
    {
        // avoidancePredictionTime is a global NavMesh setting, so this changes it for every agent.
        NavMesh.avoidancePredictionTime = 5;

        Messenger.AddListener("game_start", OnGameStart);
        Messenger<TowerBase>.AddListener("TowerBuild", OnTowerCreate);
        Messenger<float>.AddListener("time_scale_update", OnTimeScaleUpdate);
        // Both targets are looked up by name once. If either object is absent, Find returns null
        // and reading transform throws here.
        exitPosition = GameObject.Find(Path.ExitName).transform;
        corePosition = GameObject.Find(Path.CoreName).transform;
        startPosition = transform.position;
        toPosition = corePosition;
        Messenger.AddListener("reloadMovement", ReloadMovement);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener("game_start", OnGameStart);
        Messenger<TowerBase>.RemoveListener("TowerBuild", OnTowerCreate);
        Messenger<float>.RemoveListener("time_scale_update", OnTimeScaleUpdate);
        Messenger.RemoveListener("reloadMovement", ReloadMovement);
    }

    /// <summary>
    /// Holds the running reload so a new reload message stops the previous one before starting
    /// again.
    /// </summary>
    IEnumerator ReloadEnum;

    NavMeshPath path;

    IEnumerator ReloadCorotine()
    {
        if (agent.isActiveAndEnabled)
        {
            // The agent pauses, and its current path object is reused as the buffer for the
            // recalculation.
            agent.isStopped = true;
            path = agent.path;
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            // enabled is checked again because it may change during the two frame waits.
            if (agent.enabled)
            {
                // The route goes to the exit when showExit is set, otherwise to the core, whatever
                // toPosition currently holds.
                NavMesh.CalculatePath(transform.position, showExit ? exitPosition.position : corePosition.position, NavMesh.AllAreas, path);
                agent.SetPath(path);
                agent.isStopped = false;

                if (path.status != NavMeshPathStatus.PathComplete)
                {
                    Debug.Log("NoPath");

                    toPosition = corePosition;
                    toFinish = false;
                    ResetPosition();
                    SetPosition();
                }
            }
        }
    }

    void ReloadMovement()
    {
        if (gameObject.activeInHierarchy)
        {
            if (ReloadEnum != null)
            {
                StopCoroutine(ReloadEnum);
            }
            ReloadEnum = ReloadCorotine();
            StartCoroutine(ReloadEnum);
        }
    }

    private void OnTimeScaleUpdate(float noMatter)
    {
        CheckPath();
    }

    private void OnTowerCreate(TowerBase noMatter)
    {
        CheckPath();
    }

    private void CheckPath()
    {
        NavMeshPath p = new NavMeshPath();
        // The route is tested from the agent's current position to its current target without
        // changing its movement.
        agent.CalculatePath(toPosition.position, p);

        if (p.status != NavMeshPathStatus.PathComplete)
        {
            toPosition = corePosition;
            toFinish = false;
            ResetPosition();
            SetPosition();
        }
        else
        {
            agent.destination = toPosition.position;
        }
    }

    private void OnGameStart()
    {
        StartCoroutine(OnGameStartCorotine());
    }

    IEnumerator OnGameStartCorotine()
    {
        // Two frames pass before the first SetPosition call.
        yield return null;
        yield return null;
        SetPosition();
    }

    private void ResetPosition()
    {
        // Deactivating the object also disables the agent, so on reactivation it is placed at
        // startPosition instead of walking there.
        gameObject.SetActive(false);
        transform.position = startPosition;
        gameObject.SetActive(true);
    }

    void Update()
    {
        // Off-mesh links are crossed at once. The particles are hidden, the agent jumps to the
        // link's end, the particles are shown again, and the agent faces its next position.
        if (agent.isOnOffMeshLink)
        {
            agent.isStopped = true;

            particleSystem.SetActive(false);
            agent.nextPosition = agent.currentOffMeshLinkData.endPos;
            agent.CompleteOffMeshLink();
            particleSystem.SetActive(true);

            agent.isStopped = false;
            agent.transform.LookAt(agent.nextPosition);
        }
    }

    private void SetPosition()
    {
        if (showExit)
        {
            // With showExit, calls alternate. When toFinish is false, the agent resets, heads to
            // the core, and toFinish becomes true. The next call heads to the exit without a reset
            // and sets toFinish back to false.
            toPosition = toFinish ? exitPosition : corePosition;
            if (!toFinish)
            {
                ResetPosition();
            }
            toFinish = !toFinish;
        }
        else
        {
            ResetPosition();
        }

        agent.enabled = true;
        agent.destination = toPosition.position;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Colliders are matched by name, so any collider named like the core counts as reaching
        // it.
        if (other.name == corePosition.name)
        {
            SetPosition();
        }

        // toFinish is false only on the exit leg, so reaching the exit then resets the agent and
        // heads it to the core again.
        if (other.name == exitPosition.name && showExit && !toFinish)
        {
            SetPosition();
        }
    }
}
