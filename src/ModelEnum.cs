/// <summary>
/// Model a unit shows; DefaultUnitVisual.ActivateModel switches on it.
/// </summary>
public enum ModelEnum
{
  Default,
  BigBoss,
  SmallBoss,
  FastBoss,
  Fast,
  VeryFast,
  SemiBoss,
  LaserResist,
  RocketDisabler,
  HugeHydra,
  BigHydra,
  Hydra,
  Minion,
  TowerOnKillDisabler,
  Paladin
}
