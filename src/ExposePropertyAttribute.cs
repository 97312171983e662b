/*
 * Marker attribute that can only be placed on properties and holds no data.
 */
using System;

[AttributeUsage(AttributeTargets.Property)]
public class ExposePropertyAttribute : Attribute
{
    public ExposePropertyAttribute() { }
}
