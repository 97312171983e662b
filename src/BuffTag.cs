/// <summary>
/// Kind of a buff, given to Buff.AddBuff: None for plain effects, Immortality for the shield
/// generator's protection, Control for the pause that follows a stun.
/// </summary>
public enum BuffTag
{
  None,
  Immortality,
  Control
}
