/*
 * Editor-created asset holding a mission's level name and number with its gold, crystal, starting
 * energy and soul values.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Mission_", menuName = "Create Mission", order = 4)]
public class Mission : ScriptableObject
{
    public string LevelName = string.Empty;
    public int Level = 1;
    public int Gold = 100;
    public int CrystalPerStar = 10;
    public int StartEnergy = 90;
    public int CountSoul = 10;
}
