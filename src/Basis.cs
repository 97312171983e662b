/*
 * Editor-created asset holding a tower base's starting damage, attack speed, range and splash,
 * with per-level cost and increase arrays.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewBasis", menuName = "Create Basis", order = 2)]
public class Basis : ScriptableObject
{
    public string Name;
    public float BaseDamage;
    public float BaseAttackSpeed;
    public float BaseRange;
    public float BaseAOE;
    public int[] BaseLevelUpCost;

    public float[] BaseDmgInc;
    public float[] BaseASInc;
    public float[] BaseRangeInc;
}
