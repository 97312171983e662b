/*
 * Unit stats with an extra list of child unit stats; SetStats sets the base stats and keeps its
 * own copy of the given list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewUnit Hydra", menuName = "HydraStats")]
public class HydraStats : UnitStats
{
    public List<UnitStats> childs = new List<UnitStats>();

    public void SetStats(float MoveSpeed, float MaxHp, int Energy, ModelEnum model, Element MyElement, ArmorType UnitArmorType, float MaxShield, List<UnitStats> childs)
    {
        base.SetStats(MoveSpeed, MaxHp, Energy, model, MyElement, UnitArmorType, MaxShield);
        this.childs = new List<UnitStats>(childs);        
    }
}
