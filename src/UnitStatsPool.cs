/*
 * Asset listing unit stats. GetElements returns the element type of each unit, in list order.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "NewUnitPool", menuName = "UnitStatsPool")]
public class UnitStatsPool : ScriptableObject
{
	public List<UnitStats> units = new List<UnitStats>();

	public List<ElementType> GetElements()
	{
		List<ElementType> list = new List<ElementType>();
		foreach (UnitStats unit in units)
		{
			// Units whose element type is the enum's default value are left out. Duplicates are
			// kept, so three units of one element add it three times.
			if (unit.MyElement.EType != default(ElementType))
			{
				list.Add(unit.MyElement.EType);
			}
		}
		return list;
	}
}
