using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timed effect on a unit or a tower, kept as a component on its object. Buffs of one type stack
/// up to a limit; ticks every physics step, ends when its time runs out (OnEnd) and reports the
/// death of its unit (OnDie, then it goes without OnEnd).
/// </summary>
public class Buff : MonoBehaviour
{
  /// <summary>
  /// Type of the module or object that gave the buff; stacks are counted per type.
  /// </summary>
  public Type BuffType { get; private set; }

  public BuffTag Tag { get; private set; }

  /// <summary>
  /// Movement of the buffed unit (null on towers).
  /// </summary>
  public IMovement MyMovement { get; private set; }

  /// <summary>
  /// Seconds left.
  /// </summary>
  public float TimeLeft { get; private set; }

  public event Action OnEnd;
  /// <summary>
  /// Raised every physics step while the buff lasts.
  /// </summary>
  public event Action OnFixedTimeUpdate;
  /// <summary>
  /// Raised when the buffed unit dies while the buff lasts.
  /// </summary>
  public event Action<IBaseControl> OnDie;

  private ITarget target;
  private bool ended;

  /// <summary>
  /// Adds a buff to a unit. With maxStacks buffs of this type already on it, no stack is added:
  /// the one closest to its end is given the new duration if that is longer, and null is returned.
  /// maxStacks 0 or less means no limit. showEffect hands the buff to the unit's visual.
  /// </summary>
  public static Buff AddBuff(ITarget target, TowerBase source, Type buffType, float duration, int maxStacks, BuffTag tag = BuffTag.None, bool showEffect = true)
  {
    Component component = target as Component;
    if (component == null)
      return null;

    Buff buff = Add(component.gameObject, buffType, duration, maxStacks, tag);
    if (buff == null)
      return null;

    buff.target = target;
    target.DieStartEvent += buff.OnTargetDie;

    BasicTarget basicTarget = target as BasicTarget;
    UnitVisual visual = basicTarget != null ? basicTarget.MyUnitVisual as UnitVisual : null;
    if (showEffect && visual != null)
      visual.AddEffect(buff);
    return buff;
  }

  /// <summary>
  /// Adds a buff to a tower; stacking as for units.
  /// </summary>
  public static Buff AddBuff(TowerBase tower, TowerBase source, Type buffType, float duration, int maxStacks, BuffTag tag = BuffTag.None)
  {
    if (tower == null)
      return null;
    return Add(tower.gameObject, buffType, duration, maxStacks, tag);
  }

  private static Buff Add(GameObject owner, Type buffType, float duration, int maxStacks, BuffTag tag)
  {
    if (maxStacks > 0)
    {
      List<Buff> stacks = new List<Buff>();
      foreach (Buff b in owner.GetComponents<Buff>())
        if (!b.ended && b.BuffType == buffType)
          stacks.Add(b);

      if (stacks.Count >= maxStacks)
      {
        Buff oldest = stacks[0];
        foreach (Buff b in stacks)
          if (b.TimeLeft < oldest.TimeLeft)
            oldest = b;
        if (oldest.TimeLeft < duration)
          oldest.TimeLeft = duration;
        return null;
      }
    }

    Buff buff = owner.AddComponent<Buff>();
    buff.BuffType = buffType;
    buff.Tag = tag;
    buff.TimeLeft = duration;
    buff.MyMovement = owner.GetComponent<IMovement>();
    return buff;
  }

  private void FixedUpdate()
  {
    if (ended)
      return;
    if (OnFixedTimeUpdate != null)
      OnFixedTimeUpdate();
    // float.MaxValue stays float.MaxValue: such a buff lasts as long as its object.
    TimeLeft -= Time.fixedDeltaTime;
    if (TimeLeft <= 0)
      End();
  }

  /// <summary>
  /// Ends the buff now: OnEnd runs and the component goes.
  /// </summary>
  public void End()
  {
    if (ended)
      return;
    ended = true;
    Unsubscribe();
    if (OnEnd != null)
      OnEnd();
    Destroy(this);
  }

  private void OnTargetDie(ITarget t)
  {
    if (ended)
      return;
    ended = true;
    Unsubscribe();
    if (OnDie != null)
      OnDie(GetComponent<IBaseControl>());
    Destroy(this);
  }

  private void Unsubscribe()
  {
    if (target != null)
      target.DieStartEvent -= OnTargetDie;
    target = null;
  }

  private void OnDestroy()
  {
    ended = true;
    Unsubscribe();
  }
}
