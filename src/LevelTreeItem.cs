/*
 * One level in an upgrade tree: its cost and the upgrades it grants.
 */
using System;
using System.Collections.Generic;
[Serializable]
public class LevelTreeItem
{
	public int Cost;

	public List<Upgrade> list = new List<Upgrade>();
}
