/*
 * Asset holding an upgrade tree as a list of levels, where a zero-based level indexes the list.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "New Upgrade Tree", menuName = "Create UpgradeTree", order = 3)]
public class UpgradeTree : ScriptableObject
{
	public List<LevelTreeItem> list = new List<LevelTreeItem>();

	/// <summary>
	/// With 3 items, levels 0 to 2 exist, and level 3 or above counts as the max.
	/// </summary>
	public bool isMaxLevel(int level)
	{
		return list.Count <= level;
	}

	public int GetCostByLevel(int level)
	{
		// Any level out of range, whether negative or past the end, costs 0 rather than throwing.
		if (list.Count <= level || level < 0)
		{
			return 0;
		}
		return list[level].Cost;
	}
}
