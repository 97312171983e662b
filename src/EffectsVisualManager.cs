using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene-wide effects reached through Link: area explosions, burning pools (which also apply
/// their action to every unit inside each physics step), stun marks and the paladin's shield
/// wave. Prefabs left empty show nothing; the pools still work.
/// </summary>
public class EffectsVisualManager : MonoBehaviour
{
  public static EffectsVisualManager Link { get; private set; }

  /// <summary>
  /// Layer of the units (layer 9), as the towers search it.
  /// </summary>
  private const int UnitLayerMask = 512;

  [SerializeField]
  private GameObject aoeOnKillEffect;
  [SerializeField]
  private GameObject aoeBurnEffect;
  [SerializeField]
  private GameObject stunEffect;
  [SerializeField]
  private GameObject paladinEffect;
  /// <summary>
  /// Seconds an explosion or the paladin's wave stays shown.
  /// </summary>
  [SerializeField]
  private float effectTime = 1;

  private readonly List<BurnPool> burnPools = new List<BurnPool>();
  private readonly Dictionary<ITarget, GameObject> stunMarks = new Dictionary<ITarget, GameObject>();

  private class BurnPool
  {
    public Vector3 Center;
    public float Radius;
    public float TimeLeft;
    public Action<ITarget> OnUnitInPool;
  }

  private void Awake()
  {
    Link = this;
  }

  private void OnDestroy()
  {
    if (Link == this)
      Link = null;
  }

  /// <summary>
  /// Shows an effect of the given radius at the position (modes are the tower's modules).
  /// </summary>
  public void ShowEffect(Vector3 position, EffectType type, ElementType element, ModulePrototype[] modes, float radius)
  {
    if (type == EffectType.AOEOnKill)
      Show(aoeOnKillEffect, position, radius, effectTime);
  }

  /// <summary>
  /// A burning pool at center for duration seconds: each physics step the action runs for every
  /// living unit within radius.
  /// </summary>
  public void SetUpAoeBurn(float radius, float duration, Action<ITarget> onUnitInPool, ElementType element, Vector3 center)
  {
    burnPools.Add(new BurnPool { Center = center, Radius = radius, TimeLeft = duration, OnUnitInPool = onUnitInPool });
    Show(aoeBurnEffect, center, radius, duration);
  }

  public void AddStunVisual(ITarget target)
  {
    if (target == null || stunEffect == null || stunMarks.ContainsKey(target))
      return;
    GameObject mark = Instantiate(stunEffect);
    mark.transform.parent = target.AttackPoint;
    mark.transform.localPosition = Vector3.zero;
    stunMarks.Add(target, mark);
    // A unit that dies stunned loses the mark too.
    target.DieStartEvent += RemoveStunVisual;
  }

  public void RemoveStunVisual(ITarget target)
  {
    GameObject mark;
    if (target == null || !stunMarks.TryGetValue(target, out mark))
      return;
    target.DieStartEvent -= RemoveStunVisual;
    stunMarks.Remove(target);
    if (mark != null)
      Destroy(mark);
  }

  public void DoPaladinEfect(Transform t)
  {
    if (t != null)
      Show(paladinEffect, t.position, 1, effectTime);
  }

  private void FixedUpdate()
  {
    for (int i = burnPools.Count - 1; i >= 0; i--)
    {
      BurnPool pool = burnPools[i];
      Collider[] colliders = Physics.OverlapSphere(pool.Center, pool.Radius, UnitLayerMask, QueryTriggerInteraction.Ignore);
      foreach (var c in colliders)
      {
        ITarget target = c.GetComponent<ITarget>();
        if (target != null && target.HP > 0 && pool.OnUnitInPool != null)
          pool.OnUnitInPool(target);
      }

      pool.TimeLeft -= Time.fixedDeltaTime;
      if (pool.TimeLeft <= 0)
        burnPools.RemoveAt(i);
    }
  }

  /// <summary>
  /// Places a copy of the prefab, sized to the radius, for the given seconds.
  /// </summary>
  private GameObject Show(GameObject prefab, Vector3 position, float radius, float time)
  {
    if (prefab == null)
      return null;
    GameObject copy = Instantiate(prefab);
    copy.transform.position = position;
    copy.transform.localScale = Vector3.one * radius * 2;
    Destroy(copy, time);
    return copy;
  }
}
