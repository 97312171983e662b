/*
 * Editor-created asset holding an element's stat bonuses and incoming-damage multipliers. It also
 * keeps a lazily built lookup from element type to its loaded asset and a fixed pairing of
 * opposite elements.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[CreateAssetMenu(fileName = "NewElement", menuName = "Create Element", order = 3)]
public class Element : ScriptableObject
{
    public ElementType EType;
    public float DamageBonus;
    public float AtkSpeedBonus;

    /// <summary>
    /// Indexed by the attacking element's enum value, so it needs one entry for each ElementType
    /// value.
    /// </summary>
    public float[] DamageK;

    public float RangeBonus;
    public float AOEBonus;
    public float CostBonus;

    private static Dictionary<ElementType, Element> _allElements;

    /// <summary>
    /// Builds the cache once, on the first call, from every loaded Element asset, keeping the first
    /// asset found for each type. Assets loaded later are not added, and a type with no asset makes
    /// the dictionary indexer throw KeyNotFoundException.
    /// </summary>
    public static Element GetElement(ElementType type)
    {
        if (_allElements == null)
        {
            var allEs = Resources.FindObjectsOfTypeAll<Element>();

            _allElements = new Dictionary<ElementType, Element>();

            foreach (ElementType et in Enum.GetValues(typeof(ElementType)))
            {
                foreach (var item in allEs)
                    if (item.EType == et)
                    {
                        _allElements.Add(et, item);
                        break;
                    }
            }
        }
        return _allElements[type];
    }

    public float CalculateIncomingDamage(float damage, ElementType atkElement)
    {
        return damage * DamageK[(int)atkElement];
    }

    public static ElementType GetOppositeElement(ElementType et)
    {
        switch (et)
        {
            case ElementType.Air: return ElementType.Earth;
            case ElementType.Earth: return ElementType.Air;
            case ElementType.Fire: return ElementType.Water;
            case ElementType.Water: return ElementType.Fire;
            default:
            case ElementType.None: return ElementType.None;

        }
    }   
}
