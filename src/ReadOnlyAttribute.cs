using System;
using UnityEngine;

/// <summary>
/// Inspector marker for fields that are worked out in OnValidate and shown but not edited.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ReadOnlyAttribute : PropertyAttribute {
}
