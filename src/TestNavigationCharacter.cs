using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Test agent that walks back and forth between start and end.
/// </summary>
public class TestNavigationCharacter : MonoBehaviour
{
    [SerializeField]
    public Transform start, end;
    [SerializeField]
    public NavMeshAgent agent;
    public bool side;
    public bool complite;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Partial paths are excluded so an agent stopped short of an unreachable goal does not
        // flip direction, and so are paths still being worked out, whose distance is stale.
        if (agent.remainingDistance <= agent.stoppingDistance && agent.pathStatus != NavMeshPathStatus.PathPartial && !agent.pathPending)
        {
            side = !side;
        }
        agent.destination = side ? end.position : start.position;
    }
}
