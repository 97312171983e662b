using UnityEngine;

/// <summary>
/// Has no effect of its own beyond the shared tower bonuses: RangeUp, AOEBurn and the on-kill area
/// modules read its level and add their own AOEUp bonus for it.
/// </summary>
[CreateAssetMenu(fileName = "AOEUp_1", menuName = "Mode/AOEUp", order = 2)]
public class AOEUp : ModulePrototype
{
}
