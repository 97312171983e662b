using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One battle skill: its type, the number of completed missions that unlocks it and its values
/// per level.
/// </summary>
[CreateAssetMenu(fileName = "NewSkill", menuName = "Create Skill", order = 5)]
public class SkillData : ScriptableObject {
  public SkillType type;
  public int missionToOpen;
  public List<SkillDataItem> DataItems = new List<SkillDataItem>();
}
