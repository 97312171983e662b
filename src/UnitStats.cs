/*
 * Asset that holds one unit's base stats: speed, health, shield, energy, element, model and armor
 * type. SetStats overwrites all seven fields at once.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "NewUnit", menuName = "UnitStats")]
public class UnitStats : ScriptableObject
{
	public float MoveSpeed;

	public float MaxHp;

	public int Energy;

	public Element MyElement;

	public ModelEnum model;

	public float MaxShield;

	public ArmorType UnitArmorType = ArmorType.NORMAL;

	/// <summary>
	/// Each parameter shadows the field of the same name, so "this." is needed to assign the field.
	/// </summary>
	public void SetStats(float MoveSpeed, float MaxHp, int Energy, ModelEnum model, Element MyElement, ArmorType UnitArmorType, float MaxShield)
	{
		this.model = model;
		this.MoveSpeed = MoveSpeed;
		this.MaxHp = MaxHp;
		this.Energy = Energy;
		this.MyElement = MyElement;
		this.UnitArmorType = UnitArmorType;
		this.MaxShield = MaxShield;
	}
}
