/// <summary>
/// Effects that EffectsVisualManager.ShowEffect can show.
/// </summary>
public enum EffectType
{
  AOEOnKill
}
