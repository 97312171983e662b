using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trigger zone that keeps the units inside it and reports each one that enters. A unit leaves the
/// list when it leaves the zone or dies; listeners may also clear the list themselves.
/// </summary>
public class Watcher : MonoBehaviour
{
  /// <summary>
  /// Raised after a unit has entered, with this watcher.
  /// </summary>
  public event Action<Watcher> UnitsUpdated;

  public List<IBaseControl> units = new List<IBaseControl>();

  protected virtual void OnTriggerEnter(Collider other)
  {
    IBaseControl unit = other.GetComponent<IBaseControl>();
    if (unit == null || units.Contains(unit))
      return;

    units.Add(unit);
    // The list may have been cleared by a listener, so an old subscription is dropped first.
    unit.DieStartEvent -= OnUnitDie;
    unit.DieStartEvent += OnUnitDie;
    OnUnitPassed(unit, true);
    if (UnitsUpdated != null)
      UnitsUpdated(this);
  }

  protected virtual void OnTriggerExit(Collider other)
  {
    IBaseControl unit = other.GetComponent<IBaseControl>();
    if (unit != null)
      Remove(unit);
  }

  /// <summary>
  /// Forgets every unit.
  /// </summary>
  public void Clear()
  {
    foreach (var unit in units)
      unit.DieStartEvent -= OnUnitDie;
    units.Clear();
  }

  /// <summary>
  /// Called when a unit enters (true) or leaves (false).
  /// </summary>
  protected virtual void OnUnitPassed(IBaseControl unit, bool entered)
  {
  }

  private void OnUnitDie(IBaseControl unit)
  {
    Remove(unit);
  }

  private void Remove(IBaseControl unit)
  {
    unit.DieStartEvent -= OnUnitDie;
    if (units.Remove(unit))
      OnUnitPassed(unit, false);
  }

  protected virtual void OnDestroy()
  {
    Clear();
  }
}
