using System;

/// <summary>
/// Watcher that also reports each unit passing in (true) or out (false).
/// </summary>
public class SimpleWatcher : Watcher
{
  public event Action<IBaseControl, bool> UnitPassed;

  protected override void OnUnitPassed(IBaseControl unit, bool entered)
  {
    if (UnitPassed != null)
      UnitPassed(unit, entered);
  }
}
