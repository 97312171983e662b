/*
 * Asset holding one upgrade's damage, attack speed and range bonus values.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "NewUpgrade", menuName = "Create Upgrade", order = 4)]
public class Upgrade : ScriptableObject
{
	public float DamageBonus;

	public float AtkSpeedBonus;

	public float RangeBonus;
}
