/*
 * Holds a unit's shield, element, soul flag and last attacker on top of BasicTarget. It routes
 * incoming damage by element and sends the shield-damage and shield-destroyed events that UnitBase
 * relays.
 */
using System;
using DefaultNamespace;
using UnityEngine;
using UnityEngine.AI;

public class UnitTarget : BasicTarget
{
    private float _shield;
    private NavMeshAgent agent;
    private float cachedDistance;
    private float distanceValidityTime;
    private Vector3[] corners;
    public Element MyElement;
    public ModuleAttacker LastAttacker;

    public UnitTarget()
    {
    }


    public bool HasShield => Shield > 0;

    #region Events

    public event Action OnShieldDestroyed;
    public event Action OnShieldDamage;

    #endregion

    /// <summary>
    /// OnShieldDestroyed fires only when the shield drops from positive to zero or below. For
    /// example, 10 minus 15 gives -5 and fires once, and later hits do not fire it again.
    /// </summary>
    public float Shield
    {
        get => _shield;
        set
        {
            if (_shield > 0 && value <= 0)
            {
                _shield = value;
                OnShieldDestroyed?.Invoke();
            }
            else
            {
                _shield = value;
            }
        }
    }

    public float MaxShield { get; set; }

    public bool HasSoul { get; set; }

    private void FixedUpdate()
    {
        distanceValidityTime -= Time.fixedDeltaTime;
    }

    /// <summary>
    /// NavMeshAgent reports infinity when its remaining distance is unknown. In that case the
    /// path's corner segments are summed, e.g. (0,0,0), (3,0,0), (3,4,0) gives 7. The sum is cached
    /// for two fixed steps, which FixedUpdate counts down.
    /// </summary>
    public float RemainingDistance
    {
        get
        {
            if (agent == null)
                agent = GetComponent<NavMeshAgent>();
            if (float.IsInfinity(agent.remainingDistance))
            {
                if (distanceValidityTime < 0)
                {
                    cachedDistance = 0;
                    corners = agent.path.corners;
                    for (int i = 0; i < corners.Length - 1; i++)
                    {
                        cachedDistance += Mathf.Abs((corners[i] - corners[i + 1]).magnitude);
                    }

                    distanceValidityTime = 2 * Time.fixedDeltaTime;
                }

                return cachedDistance;
            }

            return agent.remainingDistance;
        }
    }

    public bool IsMovingToExit { get; set; }

    /// <summary>
    /// Fixed and time damage skip elements and the shield. With a shield up, the element-adjusted
    /// hit goes wholly to the shield and leaves HP alone. Without one, the None element adjusts it
    /// before HP damage.
    /// </summary>
    public void TakeDamage(float damage, DamageType type, ElementType atkElement,
        ModuleAttacker lastAttacker = null)
    {
        if (lastAttacker != null)
            LastAttacker = lastAttacker;

        if (type == DamageType.FIX_DAMAGE || type == DamageType.TIME)
        {
            TakeDamage(damage, type);
            return;
        }

        if (HasShield)
        {
            damage = MyElement.CalculateIncomingDamage(damage, atkElement);
            Shield -= damage;
            OnShieldDamage?.Invoke();
        }
        else
        {
            damage = ScriptableObjectDatabase.Link.GetElement(ElementType.None)
                .CalculateIncomingDamage(damage, atkElement);
            TakeDamage(damage, type);
        }
    }
}
