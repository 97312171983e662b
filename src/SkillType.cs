/// <summary>
/// Battle skills; the value 0 (DubleDame) is the active skill when none was chosen.
/// </summary>
public enum SkillType {
  DubleDame,
  Stun,
  Energy,
}
